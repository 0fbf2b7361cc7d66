/*
 * Records voucher gifts to customers and reversals of those gifts, and keeps the gift records and
 * the voucher's distribution counts in step. Add checks that the voucher instance exists and takes
 * a new bill number. Then, in one transaction, it inserts the gift row, distributes the voucher
 * through Business.Voucher.Voucher and advances the bill sequence. CXBill validates an existing
 * gift and inserts a mirror row as a reversal bill. In one transaction it also marks the original
 * as cancelled, links it to the reversal number and recycles the voucher. The remaining methods
 * pass through to the data-access VoucherDonate or turn DataTable rows into VoucherDonateInfo
 * lists. Failed validation returns false with errorMsg set; database failures are thrown with
 * CODE_PATH and the method name added in front of the message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.Modules.Membershop.Core.Business.Voucher;
using PRINENOR.Modules.Membershop.Core.DataAccess.Sale;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.Core.Models.Voucher;
using static PRINENOR.Modules.Membershop.Core.Enums.Voucher;

namespace PRINENOR.Modules.Membershop.Core.Business.Sale
{
    /// <summary>
    /// 代金券赠送类
    /// </summary>
    public class VoucherDonate
    {
        /// <summary>
        /// Prefix for each wrapped exception message in this class. Messages from nested calls
        /// stack up, so a distribution failure inside Add reads
        /// "Core.VoucherDonate.VoucherDonate.Add(...):Core.VoucherAllocate.DistributeVoucher(...):DistributeVoucher失败！".
        /// </summary>
        private const string CODE_PATH = "Core.VoucherDonate.";
        /// <summary>
        /// Data-access object for gift records, created once per instance in the constructor. The
        /// write calls in Add and CXBill hand it the open SqlTransaction as an argument.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Sale.VoucherDonate voucherDonateObj;

        #region 构造函数

        /// <summary>
        /// 构造
        /// </summary>
        public VoucherDonate()
        {
            voucherDonateObj = new DataAccess.Sale.VoucherDonate();
        }

        #endregion 构造函数

        #region 业务相关

        /// <summary>
        /// 添加代金券赠送
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="systemConfig">The system configuration.</param>
        /// <param name="bizNo">The biz no.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <param name="args">The arguments.</param>
        /// <returns>System.Boolean.</returns>
        /// <exception cref="Exception">
        /// 添加代金券赠送失败！
        /// or
        /// 代金券分发失败！
        /// or
        /// 更新单据序号失败！
        /// </exception>
        public bool Add(VoucherDonateInfo entity, SystemConfig systemConfig, out string bizNo, out string errorMsg, params object[] args)
        {
            // Both outputs start as null, so a caller that gets false from validation sees
            // errorMsg set and no bill number.
            bizNo = null;
            errorMsg = null;
            try

            {
                #region 验证
                //验证要赠送的代金券是否存在--验证该代金券是否可用...

                VoucherInstanceInfo entityVoucherInstance = new VoucherInstanceInfo();
                entityVoucherInstance = new PRINENOR.Modules.Membershop.Core.Business.Voucher.Voucher().GetVoucherInstanceEntity(entity.VoucherNo);

                // A null lookup result and one with an empty VoucherNo both count as a missing
                // voucher. That case returns false with a message instead of throwing, and nothing
                // has been written yet.
                if (entityVoucherInstance == null || string.IsNullOrEmpty(entityVoucherInstance.VoucherNo))
                {
                    errorMsg = "编号为" + entity.VoucherNo + "的代金券不存在或已被删除！";
                    return false;
                }

                #endregion 验证

                #region 添加代金券赠送

                // The bill number is taken before the transaction opens. The matching
                // UpdateSequenceNo runs inside the transaction after the inserts, so a rollback
                // also undoes the sequence update.
                entity.BizNo = BizTransactionBillNoCreator.GetNewBillNo(entity.Shop_Code, Enums.Transaction.BizTransactionType.VOUCHER_DONATE, systemConfig);
                // bizNo is set before any write. If the transaction then throws, the caller gets
                // the exception and no return value.
                bizNo = entity.BizNo;
                using (TransactionWrapper tran = new TransactionWrapper())
                {
                    try
                    {
                        // Three writes share this transaction in order: the gift row, then
                        // DistributeVoucher, then the sequence update. DistributeVoucher also
                        // raises the shop and dictionary distributed counts by one. Any false
                        // result throws and lands in the rollback below.
                        tran.BeginTrans();

                        //插入代金券赠送
                        if (!voucherDonateObj.Insert(entity, tran.Transaction))
                            throw new Exception("添加代金券赠送记录失败！");

                        //分发代金券
                        if (!new PRINENOR.Modules.Membershop.Core.Business.Voucher.Voucher().DistributeVoucher(entityVoucherInstance, entity.Customer_Type,
                            entity.MemberID, entity.Operator_Code, entity.Operator_Name, entity.Operate_Date, entity.Shop_Code, entity.Shop_Name, tran.Transaction))
                            throw new Exception("代金券分发失败！");

                        //更新系统单据序号
                        if (!BizTransactionBillNoCreator.UpdateSequenceNo(entity.Shop_Code, Enums.Transaction.BizTransactionType.VOUCHER_DONATE, tran.Transaction))
                            throw new Exception("更新单据序号失败！");

                        // Commit is reached only when all three writes returned true.
                        tran.Complete();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Undoes every write made under this transaction, then rethrows so the
                        // outer catch adds the CODE_PATH prefix.
                        tran.Rollback();
                        throw ex;
                    }
                }

                #endregion 添加代金券赠送
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 代金券交易撤单
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="operatorCode">The operator code.</param>
        /// <param name="operatorName">Name of the operator.</param>
        /// <param name="proxyCode">The proxy code.</param>
        /// <param name="proxyName">Name of the proxy.</param>
        /// <param name="shopCode">The shop code.</param>
        /// <param name="reason">The reason.</param>
        /// <param name="actType">Type of the act.</param>
        /// <param name="systemConfig">The system configuration.</param>
        /// <param name="cxBillNo">The cx bill no.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <param name="args">The arguments.</param>
        /// <returns>System.Boolean.</returns>
        /// <exception cref="Exception">
        /// 该笔交易已经撤销过，不能再次撤销！
        /// </exception>
        public bool CXBill(int key, string operatorCode, string operatorName, string proxyCode, string proxyName,
            string shopCode, string reason, string actType, PRINENOR.FX.Core.Config.SystemConfig systemConfig, out string cxBillNo, out string errorMsg, params object[] args)
        {
            cxBillNo = null;
            errorMsg = null;

            try
            {
                #region 验证

                VoucherDonateInfo entity = GetEntity(key);
                // GetEntity may give null or an entity with RID 0, and both are treated as a
                // missing record. The checks that follow run in a fixed order: missing record,
                // already cancelled, other shop, other operator, missing voucher, used voucher.
                // The first one that fails returns false.
                if (entity == null || entity.RID == 0)
                {
                    errorMsg = "交易记录不存在或已经删除！";
                    return false;
                }
                // Bill_Status is stored as text, so the enum is turned into its integer and then
                // into a string before comparing. Bill_Type and Using_Flag are handled the same
                // way below.
                if (entity.Bill_Status == Convert.ToInt32(Enums.Transaction.BillStatus.Canceled).ToString())
                {
                    errorMsg = "该笔交易已经撤销过，不能再次撤销！";
                    return false;
                }
                // A gift can only be reversed from the shop recorded on it. The comparison is
                // ordinal and case-sensitive.
                if (shopCode != entity.Shop_Code)
                {
                    errorMsg = "不能跨店撤销交易！";
                    return false;
                }

                // The reversing operator must match the original only when actType is "2"; any
                // other actType skips this check.
                if (actType == "2" && operatorCode != entity.Operator_Code)
                {
                    errorMsg = "所选操作员与原交易的操作员必须是同一个人！";
                    return false;
                }

                //验证要赠送的代金券是否存在--验证该代金券是否可用...

                VoucherInstanceInfo entityVoucherInstance = new VoucherInstanceInfo();
                entityVoucherInstance = new PRINENOR.Modules.Membershop.Core.Business.Voucher.Voucher().GetVoucherInstanceEntity(entity.VoucherNo);

                if (entityVoucherInstance == null || string.IsNullOrEmpty(entityVoucherInstance.VoucherNo))
                {
                    errorMsg = "编号为" + entity.VoucherNo + "的代金券不存在或已被删除！";
                    return false;
                }

                // A voucher whose Using_Flag equals Used cannot be recycled, so the reversal stops
                // here. Every other flag value passes.
                if (entityVoucherInstance.Using_Flag == Convert.ToInt32(VoucherUsingFlag.Used).ToString())
                {
                    errorMsg = "编号为" + entity.VoucherNo + "的代金券已使用过，不能再撤单！";
                    return false;
                }

                #endregion 验证

                #region 代金券交易撤单

                // The loaded original entity is reused as the reversal row, with its status set to
                // Normal and its type to CXBill. The stored original row keeps its own values
                // until UpdateBillStatus runs below.
                entity.Bill_Status = Convert.ToInt32(Enums.Transaction.BillStatus.Normal).ToString();
                entity.Bill_Type = Convert.ToInt32(Enums.Transaction.BillType.CXBill).ToString();
                entity.Operate_Date = DateTime.Now;
                // Operator fields are overwritten before RecycleVoucher reads them, so the recycle
                // is recorded against the reversing operator and the current time.
                entity.Operator_Code = operatorCode;
                entity.Operator_Name = operatorName;
                entity.Remark = reason;
                // BCX_BizNo must be filled before BizNo is overwritten on the next line, since the
                // new number is built from it.
                entity.BCX_BizNo = entity.BizNo;//备份旧的单据流水号，用于反审时验证
                // The normal prefix is cut off by its length and the reversal prefix is put in its
                // place. With a normal prefix "AB" and a reversal prefix "CD", "AB0001" becomes
                // "CD0001". Remove does not check the text it cuts, and a BizNo shorter than the
                // normal prefix makes Remove throw, which the outer catch wraps.
                entity.BizNo = systemConfig.BizConfigInfo.CXBillNo_Prefix + entity.BCX_BizNo.Remove(0, systemConfig.BizConfigInfo.NormalBillNo_Prefix.Length);
                // cxBillNo is set here, before any write, from the computed reversal number.
                cxBillNo = entity.BizNo;

                string tranNo = new BillNoHelper().GetNewBillNo(entity.Shop_Code, "2", systemConfig);//获取撤销单据流水号

                using (TransactionWrapper tran = new TransactionWrapper())
                {
                    try
                    {
                        // Four writes share this transaction in order: insert the reversal row,
                        // mark the original (by key) Canceled, store the reversal number in its
                        // CX_BizNo, then recycle the voucher. Recycling lowers the shop and
                        // dictionary distributed counts by one. It uses the record's Shop_Code,
                        // the same value Add passed to DistributeVoucher, so the decrement hits
                        // the row the gift raised.
                        tran.BeginTrans();

                        //将撤销数据插入代金券赠送表，交易类型设为撤单，单据类型设为撤单
                        if (!voucherDonateObj.Insert(entity, tran.Transaction))
                            throw new Exception("添加代金券赠送记录失败！");

                        //更新原始单据状态，设为已撤
                        if (!voucherDonateObj.UpdateBillStatus(key, Convert.ToInt32(Enums.Transaction.BillStatus.Canceled).ToString(), tran.Transaction))
                            throw new Exception("更新原单据状态失败！");

                        //更新原始单据的CX_BizNo为撤销单据编号
                        if (!voucherDonateObj.UpdateCXBizNo(key, entity.BizNo, tran.Transaction))
                            throw new Exception("更新原单据的CX_BizNo字段失败！");

                        //代金券回收-recycle
                        if (!new PRINENOR.Modules.Membershop.Core.Business.Voucher.Voucher().RecycleVoucher(entity.VoucherNo, entity.Voucher_Code,
                            entity.Customer_Type, entity.MemberID, entity.Operator_Code, entity.Operator_Name, entity.Operate_Date, entity.Shop_Code, entity.Shop_Name, tran.Transaction))
                            throw new Exception("代金券回收失败！");

                        tran.Complete();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // A failure in any of the four writes undoes the earlier ones, so the
                        // original is never left cancelled without its reversal row.
                        tran.Rollback();
                        throw ex;
                    }
                }

                #endregion 代金券交易撤单
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.Add(...):" + ex.Message);
            }
        }

        #endregion 业务相关

        #region 删除

        /// <summary>
        /// 根据代金券赠送ID删除代金券赠送
        /// </summary>
        /// <param name="rID">The r identifier.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <param name="args">The arguments.</param>
        /// <returns>System.Boolean.</returns>
        /// <exception cref="System.Exception"></exception>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // Deletes the gift row by record ID only; this method does not touch the voucher
                // instance or any distribution count.
                return voucherDonateObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.Delete(...):" + ex.Message);
            }
        }

        #endregion 删除

        #region 更新

        /// <summary>
        /// 更新代金券赠送
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="oldName">The old name.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <param name="args">The arguments.</param>
        /// <returns>System.Boolean.</returns>
        /// <exception cref="System.Exception"></exception>
        public bool Update(VoucherDonateInfo entity, string oldName,
            out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The duplicate check runs only when Shop_Name differs from oldName, so saving
                // under an unchanged name never fails as a duplicate. If the new name already
                // exists, false is returned with errorMsg and nothing is written.
                if (entity.Shop_Name != oldName
                    && ExistsByName(entity.Shop_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Shop_Name + "]的代金券赠送！";
                    return false;
                }
                return voucherDonateObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.Update(...):" + ex.Message);
            }
        }

        #endregion 更新

        #region 查询

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        /// <param name="rID">The r identifier.</param>
        /// <returns>System.Boolean.</returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                // Same wrapper pattern as every query here: pass straight to the data layer and
                // rethrow any exception with the CODE_PATH prefix.
                return voucherDonateObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        /// <param name="shop_Name">Name of the shop_.</param>
        /// <returns>System.Boolean.</returns>
        public bool ExistsByName(string shop_Name)
        {
            try
            {
                // Update uses this to test the Shop_Name column for an existing value.
                return voucherDonateObj.ExistsByName(shop_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据代金券赠送ID获取代金券赠送实体
        /// </summary>
        /// <param name="rID">The r identifier.</param>
        /// <returns>VoucherDonateInfo.</returns>
        /// <exception cref="System.Exception"></exception>
        public VoucherDonateInfo GetEntity(int rID)
        {
            try
            {
                // CXBill uses this to load the original gift, and treats both null and RID 0 as
                // not found.
                return voucherDonateObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据代金券赠送单号获取代金券赠送实体
        /// </summary>
        /// <param name="bizNo">The biz no.</param>
        /// <returns>VoucherDonateInfo.</returns>
        /// <exception cref="System.Exception"></exception>
        public VoucherDonateInfo GetEntityByBizNo(string bizNo)
        {
            try
            {
                return voucherDonateObj.GetEntityByBizNo(bizNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.GetEntityByBizNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="sqlFilter">The SQL filter.</param>
        /// <param name="orderBy">The order by.</param>
        /// <returns>DataTable.</returns>
        /// <exception cref="System.Exception"></exception>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy reach the data layer as given; this class adds no
                // condition and no escaping to them.
                return voucherDonateObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="currPage">The curr page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="sqlFilter">The SQL filter.</param>
        /// <param name="orderBy">The order by.</param>
        /// <returns>DataTable.</returns>
        /// <exception cref="System.Exception"></exception>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // currPage and pageSize are passed on with no range check in this class.
                return voucherDonateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表数量
        /// </summary>
        /// <param name="sqlFilter">The SQL filter.</param>
        /// <returns>System.Int32.</returns>
        /// <exception cref="System.Exception"></exception>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Pairs with the paged GetDataList to give the total row count for the same
                // filter.
                return voucherDonateObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Gets the list.
        /// </summary>
        /// <param name="sqlCondition">The SQL condition.</param>
        /// <param name="orderBy">The order by.</param>
        /// <returns>List&lt;VoucherDonateInfo&gt;.</returns>
        /// <exception cref="System.Exception"></exception>
        public List<VoucherDonateInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Runs the same unpaged query as GetDataList and maps the rows to entities; an
                // empty table gives an empty list.
                DataTable dtb = voucherDonateObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="currPage">The curr page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="sqlFilter">The SQL filter.</param>
        /// <param name="orderBy">The order by.</param>
        /// <returns>List&lt;VoucherDonateInfo&gt;.</returns>
        /// <exception cref="System.Exception"></exception>
        public List<VoucherDonateInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged counterpart of the list mapping above; only the rows of the requested page
                // are converted.
                DataTable dtb = voucherDonateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable转换为实体列表
        /// </summary>
        /// <param name="dtb">The DTB.</param>
        /// <returns>List&lt;VoucherDonateInfo&gt;.</returns>
        private List<VoucherDonateInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Creates one new VoucherDonateInfo per row, in table order. A DBNull column leaves
            // that property at its VoucherDonateInfo default. Every column read below must exist
            // in the table, because DataRow's string indexer throws ArgumentException for an
            // unknown column name.
            List<VoucherDonateInfo> result = new List<VoucherDonateInfo>();
            VoucherDonateInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new VoucherDonateInfo();
                DataRow rowInfo = dtb.Rows[i];
                if (rowInfo["RID"] != System.DBNull.Value)
                {
                    // RID goes through Convert.ToInt32 and Operate_Date through Convert.ToDateTime
                    // to match their property types; every other column is copied as text through
                    // ToString.
                    entity.RID = Convert.ToInt32(rowInfo["RID"]);
                }
                if (rowInfo["Shop_Code"] != System.DBNull.Value)
                {
                    entity.Shop_Code = rowInfo["Shop_Code"].ToString();
                }
                if (rowInfo["Shop_Name"] != System.DBNull.Value)
                {
                    entity.Shop_Name = rowInfo["Shop_Name"].ToString();
                }
                if (rowInfo["Donate_Type"] != System.DBNull.Value)
                {
                    entity.Donate_Type = rowInfo["Donate_Type"].ToString();
                }
                if (rowInfo["Donate_BizNo"] != System.DBNull.Value)
                {
                    entity.Donate_BizNo = rowInfo["Donate_BizNo"].ToString();
                }
                if (rowInfo["BizNo"] != System.DBNull.Value)
                {
                    entity.BizNo = rowInfo["BizNo"].ToString();
                }
                if (rowInfo["VoucherNo"] != System.DBNull.Value)
                {
                    entity.VoucherNo = rowInfo["VoucherNo"].ToString();
                }
                if (rowInfo["CardNo"] != System.DBNull.Value)
                {
                    entity.CardNo = rowInfo["CardNo"].ToString();
                }
                if (rowInfo["MemberID"] != System.DBNull.Value)
                {
                    entity.MemberID = rowInfo["MemberID"].ToString();
                }
                if (rowInfo["Name"] != System.DBNull.Value)
                {
                    entity.Name = rowInfo["Name"].ToString();
                }
                if (rowInfo["MobileNo"] != System.DBNull.Value)
                {
                    entity.MobileNo = rowInfo["MobileNo"].ToString();
                }
                if (rowInfo["Customer_Type"] != System.DBNull.Value)
                {
                    entity.Customer_Type = rowInfo["Customer_Type"].ToString();
                }
                if (rowInfo["Bill_Status"] != System.DBNull.Value)
                {
                    // Bill_Status and Bill_Type stay strings here, which is why CXBill compares
                    // them with enum values turned into text.
                    entity.Bill_Status = rowInfo["Bill_Status"].ToString();
                }
                if (rowInfo["Bill_Type"] != System.DBNull.Value)
                {
                    entity.Bill_Type = rowInfo["Bill_Type"].ToString();
                }
                if (rowInfo["BCX_BizNo"] != System.DBNull.Value)
                {
                    // On a reversal row BCX_BizNo holds the original bill number, and on the
                    // original row CX_BizNo holds the reversal number; CXBill writes both.
                    entity.BCX_BizNo = rowInfo["BCX_BizNo"].ToString();
                }
                if (rowInfo["CX_BizNo"] != System.DBNull.Value)
                {
                    entity.CX_BizNo = rowInfo["CX_BizNo"].ToString();
                }
                if (rowInfo["Operate_Date"] != System.DBNull.Value)
                {
                    entity.Operate_Date = Convert.ToDateTime(rowInfo["Operate_Date"]);
                }
                if (rowInfo["Operator_Code"] != System.DBNull.Value)
                {
                    entity.Operator_Code = rowInfo["Operator_Code"].ToString();
                }
                if (rowInfo["Operator_Name"] != System.DBNull.Value)
                {
                    entity.Operator_Name = rowInfo["Operator_Name"].ToString();
                }
                if (rowInfo["Remark"] != System.DBNull.Value)
                {
                    entity.Remark = rowInfo["Remark"].ToString();
                }
                result.Add(entity);
            }
            return result;
        }

        #endregion 查询
    }
}
