/*
 * Records point donations to members and reverses free donations, with the member point ledger
 * kept in step with both. The public Add checks the member first, opens a transaction, and hands
 * that transaction to the transactional Add. The transactional Add generates the bill number,
 * inserts the donation, writes a ledger entry and advances the bill sequence. CXBill validates the
 * original bill, turns the loaded entity into a negated reversal bill, then inserts it, cancels
 * and links the original, and writes a negative ledger entry, all in one transaction. The
 * remaining methods pass straight through to one shared data-access object and wrap any exception
 * with a CODE_PATH-prefixed message.
 */
using System;
using System.Collections.Generic;		// 使用List<T>
using System.Data;
using System.Data.SqlClient;					// 使用SqlTransaction
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Sale;
using PRINENOR.Modules.ObneVel.Core.Enums;	     // 使用CardType枚举

namespace PRINENOR.Modules.ObneVel.Core.Business.Sale
{
    /// <summary>
    /// 积分赠送业务层


    /// </summary>
    public class PointDonate
    {
        /// <summary>
        /// The single data-access instance behind every method here, created in the constructor, so
        /// each business object has its own.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Sale.PointDonate pointDonateObj;
        /// <summary>
        /// Every wrapping catch builds its message from this prefix, the class and method name, and
        /// the inner message, for example "Core.PointDonate.PointDonate.Add(...):" followed by the
        /// original text.
        /// </summary>
        private const string CODE_PATH = "Core.PointDonate.";

        /// <summary>
        /// 构造函数
        /// </summary>
        public PointDonate()
        {
            this.pointDonateObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Sale.PointDonate();
        }

        /// <summary>
        /// 添加一条积分赠送记录
        /// </summary>
        /// <param name="entity">积分赠送Entity对象</param>
        /// <param name="systemConfig">系统设置Entity对象</param>
        /// <param name="bizNo">业务单号</param>
        /// <param name="trans">事务对象</param>
        /// <returns>添加成功返回true,失败返回false或者抛出异常</returns>
        public Boolean Add(PointDonateInfo entity, SystemConfig systemConfig, out string bizNo, SqlTransaction trans)
        {
            // 生成正常单据的流水号
            entity.BizNo = BizTransactionBillNoCreator.GetNewBillNo(entity.Shop_Code, Enums.BizTransactionType.POINT_DONATE, systemConfig, trans);

            // 将生成的单号传给out类型的参数
            bizNo = entity.BizNo;

            // The value of changedRowCount is not checked. Only Insert's return value decides
            // success.
            int changedRowCount = 0;

            // 插入主记录
            if (!this.pointDonateObj.Insert(entity, trans, out changedRowCount))
            {
                // Throwing instead of returning false makes the enclosing transaction roll back.
                throw new Exception("添加积分赠送记录失败！");
            }

            // 4. 同时向会员积分流水账插入一条记录
            string remark = string.Empty;
            // Donate_Type is compared against the numeric string form of the enum ("d" format).
            // Unknown types still get a remark that carries the bill number.
            if (entity.Donate_Type == PointDonateType.ChargeDonate.ToString("d"))
            {
                // The remark embeds the BizNo generated at the start of this method, so the ledger
                // entry can be traced back to the donation bill.
                remark = "充值赠送，赠送单号：" + entity.BizNo;
            }
            else if (entity.Donate_Type == PointDonateType.ConsumeDonate.ToString("d"))
            {
                remark = "消费赠送，赠送单号：" + entity.BizNo;
            }
            else if (entity.Donate_Type == PointDonateType.FreeDonate.ToString("d"))
            {
                remark = "自由赠送，赠送单号：" + entity.BizNo;
            }
            else
            {
                remark = "赠送单号：" + entity.BizNo;
            }
            // The ledger entry gets the same points, date, operator and shop as the donate record.
            new PRINENOR.Modules.ObneVel.Core.Business.MemberPointBook().Add(entity.MemberID, entity.Donate_Points, entity.Operate_Date, entity.Operator_Code, entity.Operator_Name, entity.Shop_Code, entity.Shop_Name, remark, systemConfig, trans);

            // 5.更新单据序号
            if (!BizTransactionBillNoCreator.UpdateSequenceNo(entity.Shop_Code, Enums.BizTransactionType.POINT_DONATE, trans))
            {
                // GetNewBillNo at the start and UpdateSequenceNo here both use the same shop code,
                // the POINT_DONATE type and the same transaction, so the inserts sit between them.
                // A failure here throws, and the caller that owns the transaction must roll back.
                throw new Exception("更新单据序号失败！");
            }

            // Every failure path above leaves by exception, so this overload never returns false.
            return true;
        }

        /// <summary>
        /// 添加一条积分赠送记录
        /// </summary>
        /// <param name="entity">积分赠送Entity对象</param>
        /// <param name="systemConfig">系统设置Entity对象</param>
        /// <param name="bizNo">记录返回的业务单号</param>
        /// <param name="errorMsg">如果添加失败,则该参数存储错误信息</param>
        /// <param name="args">可变参数(备用,可为空)</param>
        /// <returns>添加成功返回true,失败返回false或者抛出异常</returns>
        public Boolean Add(PRINENOR.Modules.ObneVel.Core.Model.Sale.PointDonateInfo entity, SystemConfig systemConfig, out string bizNo, out string errorMsg, params object[] args)
        {
            // Out parameters must be set before any return. Null means no bill number was
            // produced, which covers every validation failure.
            bizNo = null;
            errorMsg = null;

            // Validation failures return false with errorMsg set. Unexpected errors from any step
            // are caught below and rethrown as a plain Exception with a prefixed message.
            try
            {
                // This Member object is used only to load the member's basic record for the checks
                // that follow.
                Member memberObj = new Member();

                // 1. 判断是否符合允许操作的条件
                PRINENOR.Modules.ObneVel.Core.Model.MemberBasicInfo memberInfo = memberObj.GetEntity(entity.MemberID);
                // A returned entity with an empty MemberID is treated as missing.
                if (memberInfo == null || String.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorMsg = "MemberID为“" + entity.MemberID + "”的会员不存在或已丢失！";
                    return false;
                }

                // Status is compared with the numeric string form of the enum, the same "d" format
                // used for the other codes in this class.
                string memberStatus = memberInfo.Status;
                if (memberStatus == PRINENOR.Modules.ObneVel.Core.Enums.MemberStatus.Freezed.ToString("d"))
                {
                    errorMsg = "该会员已经挂失，暂时不能赠送积分！";
                    return false;
                }

                // Donation is refused when the stored points fail the verification-code check, so
                // no new points are added to an account whose balance does not verify.
                if (!new MemberAccountGuard().CheckAccountPoints(entity.MemberID, memberInfo.Account_Points, memberInfo.AccountPoints_Verification_Code, systemConfig))
                {
                    // All three checks run before a transaction is opened, so a refused donation
                    // writes nothing to the database.
                    errorMsg = "该会员账户积分异常，暂时不能赠送积分！";
                    return false;
                }

                // 2. 根据把对会员账户的一系列操作放在在同一个事务里，如果任何一步出错，则全部回滚
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    // The inner try makes sure the transaction is rolled back before the exception
                    // leaves the using block.
                    try
                    {
                        // -----以下为把对会员账户的一系列操作放在在同一个事务里，如果任何一步出错，则全部回滚-----
                        // 开始一个数据库事务
                        tw.BeginTrans();

                        /// 添加一条新的记录，并返回该记录的业务单号
                        Add(entity, systemConfig, out bizNo, tw.Transaction);
                        
                        // 提交事务
                        tw.Complete();

                        // By this point the transactional Add has set bizNo to the generated bill
                        // number and the commit has succeeded.
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Rolls back first, then rethrows so the outer catch wraps the message.
                        tw.Rollback();

                        // A bare throw rethrows the same exception, so the outer catch sees the
                        // original message and prefixes it.
                        throw;
                    }
                    finally
                    {
                        // 释放资源
                        tw.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // The message keeps only the inner text. An exception that already carries the
                // prefix is prefixed a second time.
                throw new Exception(CODE_PATH + "PointDonate.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 积分赠送业务的撤销操作
        /// </summary>
        /// <param name="key">要撤销的单据的流水号</param>
        /// <param name="systemConfig">系统设置Entity对象</param>
        /// <param name="cxBillNo">撤销产生的单据号</param>
        /// <param name="errorMsg">如果添加失败,则该参数存储错误信息</param>
        /// <param name="args">可变参数(备用,可为空)</param>
        /// <returns>撤销成功返回true,失败返回false或者抛出异常</returns>
        public Boolean CXBill(int key, string operatorCode, string operatorName, string shopCode, string reason, SystemConfig systemConfig, out string cxBillNo, out string errorMsg, params object[] args)
        {
            // cxBillNo stays null on every false return, because all validation comes before it is
            // assigned.
            cxBillNo = null;
            errorMsg = null;

            try
            {
                // 1. 判断是否符合允许操作的条件
                PointDonateInfo pointDonateInfo = GetEntity(key);
                // RID 0 means no row was found.
                if (pointDonateInfo == null || pointDonateInfo.RID == 0)
                {
                    // GetEntity wraps its own errors, so a data-access failure while loading
                    // reaches the outer catch already prefixed.
                    errorMsg = "该记录不存在或已经删除！";
                    return false;
                }

                string billStatus = pointDonateInfo.Bill_Status;
                // The original's Bill_Status is set to Canceled by the reversal below, so this
                // check stops a bill from being reversed twice.
                if (billStatus == BillStatus.Canceled.ToString("d"))
                {
                    errorMsg = "该单已经撤销过，不能再次撤销！";
                    return false;
                }

                if (pointDonateInfo.Bill_Type == BillType.CXBill.ToString("d"))
                {
                    errorMsg = "该单是撤销单，不能撤销！";
                    // Reversal bills are stored with Bill_Type CXBill, so this check rejects any
                    // attempt to reverse a reversal.
                    return false;
                }

                // The comparison is exact and case-sensitive.
                if (shopCode != pointDonateInfo.Shop_Code)
                {
                    // shopCode is the caller's shop and must match the shop the original bill was
                    // issued in.
                    errorMsg = "不能跨店撤单！";
                    return false;
                }

                // Since only FreeDonate passes this check, the ledger remark below always takes
                // the free-donation branch.
                if (pointDonateInfo.Donate_Type != PointDonateType.FreeDonate.ToString("d"))
                {
                    errorMsg = "赠送类型不是“自由赠送”的积分，不能在此进行撤单！";
                    return false;
                }

                /// 调整金额：=原来的积分值 X 负一
                pointDonateInfo.Donate_Points = pointDonateInfo.Donate_Points * -1;

                // The reversing bill itself is Normal, and only the original becomes Canceled.
                pointDonateInfo.Bill_Status = BillStatus.Normal.ToString("d");
                // From here the loaded entity becomes the new reversal bill. Points are negated,
                // and the status, type and operator details are replaced.
                pointDonateInfo.Bill_Type = BillType.CXBill.ToString("d");

                // The reversal is dated now, not with the original's Operate_Date, and the ledger
                // entry below uses this date too.
                pointDonateInfo.Operate_Date = DateTime.Now;
                pointDonateInfo.Operator_Code = operatorCode;
                // The new BizNo drops the first NormalBillNo_Prefix.Length characters of the
                // original and prepends the CX prefix. With prefixes "N" and "C", "N0012" becomes
                // "C0012". No sequence number is consumed. If the original is shorter than the
                // prefix, Remove throws and the outer catch wraps the error.
                pointDonateInfo.Operator_Name = operatorName;
                // 备注
                pointDonateInfo.Remark = reason;
                // 原单业务单号
                pointDonateInfo.BCX_BizNo = pointDonateInfo.BizNo;
                // 用撤销单的前缀替换原始单号的前缀
                pointDonateInfo.BizNo = systemConfig.BizConfigInfo.CXBillNo_Prefix + pointDonateInfo.BCX_BizNo.Remove(0, systemConfig.BizConfigInfo.NormalBillNo_Prefix.Length);

                // cxBillNo is set before the transaction, so after an exception the caller should
                // rely on the thrown error, not on this value.
                cxBillNo = pointDonateInfo.BizNo;

                // 2. 根据把对会员账户的一系列操作放在在同一个事务里，如果任何一步出错，则全部回滚
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    // The insert, both updates of the original and the ledger entry either all
                    // commit or all roll back.
                    try
                    {
                        // -----以下为把对会员账户的一系列操作放在在同一个事务里，如果任何一步出错，则全部回滚-----
                        // 开始一个数据库事务
                        tw.BeginTrans();

                        // 插入主记录
                        int changedRowCount = 0;
                        // This reuses the entity loaded from the original bill, so every field not
                        // changed above is copied from the original.
                        if (!pointDonateObj.Insert(pointDonateInfo, tw.Transaction, out changedRowCount))
                        {
                            // Insert receives the entity holding the negated points, the CX bill
                            // number and BCX_BizNo pointing back to the original bill.
                            throw new Exception("插入主记录失败！");
                        }

                        // 更新原单据的状态
                        if (!pointDonateObj.UpdateBillStatus(key, BillStatus.Canceled.ToString("d"), tw.Transaction))
                        {
                            // key is the original bill's RID, so this marks the original, not the
                            // new reversal row, as Canceled.
                            throw new Exception("更新原单据状态失败！");
                        }

                        // 更新原单据的CX_BizNo
                        if (!pointDonateObj.UpdateCXBizNo(key, pointDonateInfo.BizNo, tw.Transaction))
                        {
                            // The original now records the reversal's number in CX_BizNo, and the
                            // reversal holds the original's number in BCX_BizNo, so the two bills
                            // reference each other.
                            throw new Exception("更新原单据的CX_BizNo字段失败！");
                        }

                        // 4. 同时向会员积分流水账插入一条记录
                        string remark = string.Empty;
                        // The remark quotes the new reversal bill number, not the original bill's.
                        if (pointDonateInfo.Donate_Type == PointDonateType.ChargeDonate.ToString("d"))
                        {
                            remark = "充值赠送，赠送单号：" + pointDonateInfo.BizNo;
                        }
                        else if (pointDonateInfo.Donate_Type == PointDonateType.ConsumeDonate.ToString("d"))
                        {
                            remark = "消费赠送，赠送单号：" + pointDonateInfo.BizNo;
                        }
                        else if (pointDonateInfo.Donate_Type == PointDonateType.FreeDonate.ToString("d"))
                        {
                            remark = "自由赠送，赠送单号：" + pointDonateInfo.BizNo;
                        }
                        else
                        {
                            remark = "赠送单号：" + pointDonateInfo.BizNo;
                        }
                        // The negated points reduce the member's ledger balance by the originally
                        // donated amount.
                        new PRINENOR.Modules.ObneVel.Core.Business.MemberPointBook().Add(pointDonateInfo.MemberID, pointDonateInfo.Donate_Points, pointDonateInfo.Operate_Date, pointDonateInfo.Operator_Code, pointDonateInfo.Operator_Name, pointDonateInfo.Shop_Code, pointDonateInfo.Shop_Name, remark, systemConfig, tw.Transaction);

                        // 提交事务
                        tw.Complete();

                        // Returned only after the commit. cxBillNo already holds the reversal
                        // number assigned before the transaction.
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // The rollback undoes the reversal insert, both updates of the original
                        // and the ledger entry together.
                        tw.Rollback();
                        throw;
                    }
                    finally
                    {
                        // 释放资源
                        tw.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Validation errors never reach here. They return false with errorMsg set.
                throw new Exception(CODE_PATH + "PointDonate.CXBill(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据RID删除一条记录
        /// </summary>
        /// <param name="rID">待删除记录的RID</param>
        /// <param name="errorMsg">如果删除失败,则该参数存储错误信息</param>
        /// <param name="args">可变参数(备用,可为空)</param>
        /// <returns>删除成功返回true,失败返回false或者抛出异常</returns>
        public Boolean Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // The row is deleted directly, with no transaction, no bill-status checks and no
                // ledger adjustment. errorMsg is always left null.
                return this.pointDonateObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新一条记录
        /// </summary>
        /// <param name="entity">积分赠送Entity对象</param>
        /// <param name="oldName">该礼品赠送日志的原始名称</param>
        /// <param name="errorMsg">如果更新失败,则该参数存储错误信息</param>
        /// <param name="args">可变参数(备用,可为空)</param>
        /// <returns>更新成功返回true,失败返回false或者抛出异常</returns>
        public Boolean Update(PRINENOR.Modules.ObneVel.Core.Model.Sale.PointDonateInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // 判断名称是否有存在冲突现象
                if (entity.Name != oldName)
                {
                    // The name conflict is checked only when the name changed, so a record keeping
                    // its own name never collides with itself. ExistsByName wraps its own errors,
                    // so a failure here is prefixed twice.
                    if (this.ExistsByName(entity.Name))
                    {
                        errorMsg = "系统中已经存在名称为[" + entity.Name + "]的礼品赠送日志！";
                        return false;
                    }
                }

                // The data-access result is returned as is. A false return leaves errorMsg null.
                return this.pointDonateObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据RID判断该积分赠送日志是否存在
        /// </summary>
        /// <param name="rID">积分赠送日志的RID</param>
        /// <returns>存在返回true,不存在返回false或者抛出异常</returns>
        public Boolean ExistsByID(int rID)
        {
            try
            {
                // Passes the RID straight through. The only added behavior is wrapping the
                // exception message.
                return this.pointDonateObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据礼品赠送日志的名称判断该礼品赠送日志名称是否存在
        /// </summary>
        /// <param name="name">礼品赠送日志的名称</param>
        /// <returns>存在返回true,不存在返回false或者抛出异常</returns>
        public Boolean ExistsByName(string name)
        {
            try
            {
                // Checks whether the name is already used, the lookup Update relies on when a
                // record is renamed.
                return this.pointDonateObj.ExistsByName(name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据RID获取一个PointDonateInfo实体
        /// </summary>
        /// <param name="rID">积分赠送日志的RID</param>
        /// <returns>成功返回一个PointDonateInfo对象，失败返回null或者抛出异常</returns>
        public PRINENOR.Modules.ObneVel.Core.Model.Sale.PointDonateInfo GetEntity(int rID)
        {
            try
            {
                // The result is returned unchanged, so callers such as CXBill must handle both
                // null and an entity with RID 0.
                return this.pointDonateObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据业务单号获取一个PointDonateInfo实体
        /// </summary>
        /// <param name="bizNo">业务单号</param>
        /// <returns>成功返回一个PointDonateInfo对象，失败返回null或者抛出异常</returns>
        public PRINENOR.Modules.ObneVel.Core.Model.Sale.PointDonateInfo GetEntityByBizNo(string bizNo)
        {
            try
            {
                // Looks up a bill by its bill number, such as an original BizNo or a CX number
                // derived in CXBill.
                return this.pointDonateObj.GetEntityByBizNo(bizNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.GetEntityByBizNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取符合条件的所有记录
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>成功返回符合条件的所有记录,失败返回null或者抛出异常</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are passed unchanged to the data access layer, which
                // builds the query from them.
                return this.pointDonateObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取第currPage页的数据
        /// </summary>
        /// <param name="currPage">第几页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>成功返回记录集,失败返回null或者抛出异常</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging is done entirely by the data access layer. currPage and pageSize are not
                // checked here.
                return this.pointDonateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取符合条件的记录的数量
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <returns>成功返回记录数量,失败返回负数或者抛出异常</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The count uses the same filter form as GetDataList, so the two can be used
                // together for paging.
                return this.pointDonateObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取符合条件的记录
        /// </summary>
        /// <param name="sqlCondition">条件，WHERE后面的SQL语句</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>PointDonateInfo对象的List集合</returns>
        public List<PointDonateInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = this.pointDonateObj.GetDataList(sqlCondition, orderBy);

                // If the data access layer returns null, the conversion throws, and the catch
                // rewraps the error.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取第currPage页的数据
        /// </summary>
        /// <param name="currPage">第几页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>成功返回PointDonateInfo对象的List集合,失败返回null或者抛出异常</returns>
        public List<PointDonateInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Uses the paged query, then applies the same row-to-entity conversion as the
                // unpaged overload.
                DataTable dtb = this.pointDonateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable转换为统一的格式
        /// </summary>
        /// <param name="dtb">数据表</param>
        /// <returns>PointDonateInfo的List集合</returns>
        private List<PointDonateInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // 将数据赋给List<PointDonateInfo>
            List<PointDonateInfo> list = new List<PointDonateInfo>();

            // A new entity is created for each row, so the list never holds the same instance
            // twice.
            PRINENOR.Modules.ObneVel.Core.Model.Sale.PointDonateInfo pointDonateInfo = null;
            // An empty table gives an empty list, never null.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                pointDonateInfo = new PRINENOR.Modules.ObneVel.Core.Model.Sale.PointDonateInfo();

                DataRow dr = dtb.Rows[i];

                // A DBNull column skips assignment, so the property keeps whatever a new
                // PointDonateInfo holds. Each named column must exist in the table, or the DataRow
                // indexer throws.
                if (dr["RID"] != DBNull.Value)
                {
                    pointDonateInfo.RID = Convert.ToInt32(dr["RID"]);
                }

                if (dr["CardNo"] != DBNull.Value)
                {
                    pointDonateInfo.CardNo = dr["CardNo"].ToString();
                }

                if (dr["MemberID"] != DBNull.Value)
                {
                    pointDonateInfo.MemberID = dr["MemberID"].ToString();
                }

                if (dr["Name"] != DBNull.Value)
                {
                    pointDonateInfo.Name = dr["Name"].ToString();
                }

                if (dr["MobileNo"] != DBNull.Value)
                {
                    pointDonateInfo.MobileNo = dr["MobileNo"].ToString();
                }

                if (dr["Donate_Type"] != DBNull.Value)
                {
                    pointDonateInfo.Donate_Type = dr["Donate_Type"].ToString();
                }

                if (dr["BizNo"] != DBNull.Value)
                {
                    pointDonateInfo.BizNo = dr["BizNo"].ToString();
                }

                // Convert.ToInt32 throws if the stored value cannot be converted. A reversal's
                // points come back negative.
                if (dr["Donate_Points"] != DBNull.Value)
                {
                    pointDonateInfo.Donate_Points = Convert.ToInt32(dr["Donate_Points"]);
                }

                if (dr["Operate_Date"] != DBNull.Value)
                {
                    pointDonateInfo.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
                }

                if (dr["Operator_Code"] != DBNull.Value)
                {
                    pointDonateInfo.Operator_Code = dr["Operator_Code"].ToString();
                }

                if (dr["Operator_Name"] != DBNull.Value)
                {
                    pointDonateInfo.Operator_Name = dr["Operator_Name"].ToString();
                }

                if (dr["Remark"] != DBNull.Value)
                {
                    pointDonateInfo.Remark = dr["Remark"].ToString();
                }

                if (dr["Shop_Code"] != DBNull.Value)
                {
                    // Only the columns mapped here are filled. Others, such as Bill_Status,
                    // Bill_Type and BCX_BizNo, are not read into the entities.
                    pointDonateInfo.Shop_Code = dr["Shop_Code"].ToString();
                }

                if (dr["Shop_Name"] != DBNull.Value)
                {
                    pointDonateInfo.Shop_Name = dr["Shop_Name"].ToString();
                }
                list.Add(pointDonateInfo);
            }
            // Entities are returned in the same order as the table rows, so the orderBy passed to
            // the query is preserved.
            return list;
        }
    }
}
