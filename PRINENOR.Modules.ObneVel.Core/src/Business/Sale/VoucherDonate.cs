/*
 * Records voucher donations and reverses them, on top of a data-access object that every method
 * shares. Add checks that the voucher instance exists, takes a new bill number, then inserts the
 * bill, distributes the voucher and advances the bill sequence in one transaction. CXBill loads a
 * donation, checks it can be reversed, then in one transaction inserts a reversal bill, marks the
 * original canceled, stores the reversal number on it and recycles the voucher. Business-rule
 * failures return false with errorMsg set; exceptions are rethrown as new exceptions whose message
 * starts with CODE_PATH. The remaining methods forward to the data layer, and GetList maps rows to
 * entities.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Sale;
using PRINENOR.Modules.ObneVel.Core.Model.Voucher;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Sale;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.Core.Business.Sale
{
    /// <summary>
    /// VoucherDonate 的摘要说明
    /// </summary>
    public class VoucherDonate
    {
        /// <summary>
        /// Prefixed to every rethrown message, e.g. "Core.VoucherDonate.VoucherDonate.Delete(...):"
        /// followed by the inner message; only the message text is carried over, not the inner
        /// exception object.
        /// </summary>
        private const string CODE_PATH = "Core.VoucherDonate.";
        /// <summary>
        /// Created once in the constructor and used by every method of this instance, including the
        /// writes inside both transactions.
        /// </summary>
        DataAccess.Sale.VoucherDonate voucherDonateObj = null;

        public VoucherDonate()
        {
            this.voucherDonateObj = new DataAccess.Sale.VoucherDonate();
        }

        #region CRUD

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(VoucherDonateInfo entity, SystemConfig systemConfig, out string bizNo, out string errorMsg, params object[] args)
        {
            // Both outs are cleared first so every return path has them assigned; bizNo stays null
            // whenever the voucher check fails.
            bizNo = null;
            errorMsg = null;

            try
            {            
                #region 业务检查

                // The empty instance is replaced on the next line; a null result or a blank
                // VoucherNo both count as a missing voucher.
                VoucherInstanceInfo voucherInstance = new VoucherInstanceInfo();//虚拟券
                voucherInstance = new Voucher.Voucher().GetVoucherInstanceEntity(entity.VoucherNo);
                // A missing voucher ends the call with false before any bill number is taken or
                // anything is written.
                if (voucherInstance == null || String.IsNullOrEmpty(voucherInstance.VoucherNo))
                {
                    errorMsg = "编号为" + entity.VoucherNo + "的代金券不存在或已被删除！";
                    return false;
                }
                #endregion

                // The number is taken before the transaction, but the stored sequence is only
                // advanced by UpdateSequenceNo inside it, so a rollback leaves the sequence where
                // it was.
                entity.BizNo = BizTransactionBillNoCreator.GetNewBillNo(entity.Shop_Code, Enums.BizTransactionType.VOUCHER_DONATE, systemConfig);
                bizNo = entity.BizNo;
               
                #region 添加赠送记录，并分发代金券

                // Insert, distribution and sequence update share one transaction; a false from any
                // of them becomes an exception so the catch below rolls all three back together.
                using (TransactionWrapper transactionWrapper = new TransactionWrapper())
                {
                    try
                    {
                        // BeginTrans has to run before transactionWrapper.Transaction is handed to
                        // the data calls.
                        transactionWrapper.BeginTrans();

                        //添加单据
                        if (!this.voucherDonateObj.Insert(entity, transactionWrapper.Transaction))
                            throw new Exception("添加代金券赠送记录失败！");

                        // Passes the instance loaded during the checks, together with the
                        // customer, member, operator, date and shop fields from the new bill.
                        if (!new Voucher.Voucher().DistributeVoucher(voucherInstance, 
                                                                    entity.Customer_Type, 
                                                                    entity.MemberID, 
                                                                    entity.Operator_Code, 
                                                                    entity.Operator_Name, 
                                                                    entity.Operate_Date, 
                                                                    entity.Shop_Code, 
                                                                    entity.Shop_Name, 
                                                                    transactionWrapper.Transaction))
                            throw new Exception("代金券分发失败！");

                        //更新单据序号
                        if (!BizTransactionBillNoCreator.UpdateSequenceNo(entity.Shop_Code,
                            Enums.BizTransactionType.VOUCHER_DONATE,
                            transactionWrapper.Transaction))
                            throw new Exception("更新单据序号失败！");

                        // Commits only after all three writes succeeded.
                        transactionWrapper.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        // Rolls back and rethrows, so a failed write reaches the caller as an
                        // exception from the outer catch, not as false.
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
            catch (Exception e)
            {
                // Wraps failures from the lookup, bill-number creation and the transaction.
                throw new Exception(CODE_PATH + "VoucherDonate.Add(...):" + e.Message);
            }
        }
        /// <summary>
        /// Reverses the donation whose RID is key. It returns false with errorMsg when the record
        /// is missing, already canceled, from another shop, or when its voucher is missing or used.
        /// cxBillNo is set only after these checks pass.
        /// </summary>
        public bool CXBill(int key, string operatorCode, string operatorName, string shopCode, string reason, SystemConfig systemConfig, out string cxBillNo, out string errorMsg, params object[] args)
        {
            cxBillNo = null;
            errorMsg = null;
            string sBCXBillNo = null;
            try
            {
                #region 业务检查

                // A null entity and an entity with RID 0 are both treated as not found.
                VoucherDonateInfo entity = GetEntity(key);
                if (entity == null || entity.RID == 0)
                {
                    errorMsg = "该记录不存在或已经删除！";
                    return false;
                }
                // Status is kept as the enum's integer text, e.g. an enum value of 2 becomes "2",
                // so the check is a string comparison against the Canceled value.
                if (entity.Bill_Status == ((int)Enums.BillStatus.Canceled).ToString("d"))
                {
                    errorMsg = "该单已经撤销过，不能再次撤销！";
                    return false;
                }
                // Exact string equality: only the shop that created the bill can reverse it.
                if (shopCode != entity.Shop_Code)
                {
                    errorMsg = "不能跨店撤单！";
                    return false;
                }

                VoucherInstanceInfo voucherInstance = new VoucherInstanceInfo();//虚拟券
                voucherInstance = new Voucher.Voucher().GetVoucherInstanceEntity(entity.VoucherNo);
                if (voucherInstance == null || String.IsNullOrEmpty(voucherInstance.VoucherNo))
                {
                    errorMsg = "编号为" + entity.VoucherNo + "的代金券不存在或已被删除！";
                    return false;
                }
                // A voucher whose Using_Flag equals the Used value cannot be taken back, so the
                // reversal is refused.
                if (voucherInstance.Using_Flag == ((int)Enums.Voucher.VoucherUsingFlag.Used).ToString("d"))
                {
                    errorMsg = "编号为" + entity.VoucherNo + "的代金券已使用过，不能再撤单！";
                    return false;
                }
                #endregion

                // The loaded original is reused as the reversal bill. It gets Normal status, the
                // CXBill type, the current operator and time, and the reason in Remark, and its
                // old BizNo moves to BCX_BizNo.
                entity.Bill_Status = ((int)Enums.BillStatus.Normal).ToString("d");
                entity.Bill_Type = ((int)Enums.BillType.CXBill).ToString("d");
                entity.Operate_Date = DateTime.Now;
                entity.Operator_Code = operatorCode;
                entity.Operator_Name = operatorName;
                entity.Remark = reason;
                entity.BCX_BizNo = entity.BizNo;
                // Drops as many leading characters as the normal prefix is long and puts the
                // reversal prefix in front, e.g. prefixes "XS" and "CX" turn "XS0012" into
                // "CX0012". The characters are removed by length only, whether or not they match
                // the prefix; a BizNo shorter than the prefix makes Remove throw, and the outer
                // catch wraps it.
                entity.BizNo = systemConfig.BizConfigInfo.CXBillNo_Prefix + entity.BCX_BizNo.Remove(0, systemConfig.BizConfigInfo.NormalBillNo_Prefix.Length);
                cxBillNo = entity.BizNo;
                sBCXBillNo = new Goods.BillNoHelper().GetNewBillNo(entity.Shop_Code, Goods.BillNoHelper.BillType.出库单, systemConfig);

                #region 添加冲消记录，更新原单据并回收代金券

                // The four writes run in one transaction: insert the reversal, set the original to
                // Canceled, write the reversal number into the original's CX_BizNo, then recycle
                // the voucher. A false from any step throws and rolls everything back.
                using (TransactionWrapper transactionWrapper = new TransactionWrapper())
                {
                    try
                    {
                        transactionWrapper.BeginTrans();

                        //添加单据
                        if (!this.voucherDonateObj.Insert(entity, transactionWrapper.Transaction))
                            throw new Exception("添加代金券赠送记录失败！");

                        //更改原单据状态为冲消（Bill_Status）
                        if (!this.voucherDonateObj.UpdateBillStatus(key, ((int)Enums.BillStatus.Canceled).ToString("d"), transactionWrapper.Transaction))
                            throw new Exception("更新原单据状态失败！");

                        //更新原单据的CX_BizNo字段
                        if (!this.voucherDonateObj.UpdateCXBizNo(key, entity.BizNo, transactionWrapper.Transaction))
                            throw new Exception("更新原单据的CX_BizNo字段失败！");

                        // Recycles using the reversal's operator and time, and the customer,
                        // member, voucher code and shop carried over from the original record.
                        if (!new Voucher.Voucher().RecycleVoucher(entity.VoucherNo, 
                                                                entity.Voucher_Code, 
                                                                entity.Customer_Type, 
                                                                entity.MemberID, 
                                                                entity.Operator_Code, 
                                                                entity.Operator_Name, 
                                                                entity.Operate_Date,
                                                                entity.Shop_Code,
                                                                entity.Shop_Name,
                                                                transactionWrapper.Transaction))
                            throw new Exception("代金券回收失败！");

                        transactionWrapper.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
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
            catch (Exception e)
            {
                // Only exceptions reach here; business-rule refusals already returned false above.
                throw new Exception(CODE_PATH + "VoucherDonate.Add(...):" + e.Message);
            }
        }

        /// <summary>
        /// 删除指定的数据
        /// </summary>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            // Runs no checks, so errorMsg is always null and a false can only come from the data
            // layer.
            errorMsg = null;

            try
            {
                #region 业务检查
                #endregion

                return this.voucherDonateObj.Delete(rID);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.Delete(...):" + e.Message);
            }
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        public bool Update(VoucherDonateInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                #region 业务检查
                // The name check runs only when Shop_Name differs from oldName, so saving a record
                // with its name unchanged does not match against itself.
                if (entity.Shop_Name != oldName && this.ExistsByName(entity.Shop_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Shop_Name + "]的代金券赠送！";
                    return false;
                }
                #endregion

                //更新 
                return this.voucherDonateObj.Update(entity);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.Update(...):" + e.Message);
            }
        }

        /// <summary>
        /// Thin pass-through; data-layer errors are rewrapped with CODE_PATH.
        /// </summary>
        public bool ExistsByID(int rID)
        {
            try
            {
                return this.voucherDonateObj.ExistsByID(rID);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.ExistsByID(...):" + e.Message);
            }
        }

        /// <summary>
        /// Used by Update to refuse a duplicate Shop_Name.
        /// </summary>
        public bool ExistsByName(string shop_Name)
        {
            try
            {
                return this.voucherDonateObj.ExistsByName(shop_Name);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.ExistsByName(...):" + e.Message);
            }
        }

        /// <summary>
        /// CXBill relies on this lookup and handles both a null result and an entity with RID 0.
        /// </summary>
        public VoucherDonateInfo GetEntity(int rID)
        {
            try
            {
                return this.voucherDonateObj.GetEntity(rID);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.GetEntity(...):" + e.Message);
            }
        }
        /// <summary>
        /// Looks a bill up by its business number rather than by RID.
        /// </summary>
        public VoucherDonateInfo GetEntityByBizNo(string bizNo)
        {
            try
            {
                return this.voucherDonateObj.GetEntityByBizNo(bizNo);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.GetEntityByBizNo(...):" + e.Message);
            }
        }

        /// <summary>
        /// sqlFilter and orderBy are handed to the data layer unchanged.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return this.voucherDonateObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// Paged variant; how currPage and pageSize select rows is decided by the data layer.
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return this.voucherDonateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// Counts rows for the same filter, typically paired with the paged GetDataList to work out
        /// the total number of pages.
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return this.voucherDonateObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.GetDataListCnt(...):" + e.Message);
            }
        }

        /// <summary>
        /// Same query as GetDataList, converted to entities.
        /// </summary>
        public List<VoucherDonateInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = this.voucherDonateObj.GetDataList(sqlCondition, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.GetList(...):" + e.Message);
            }
        }
        /// <summary>
        /// Paged query converted to entities.
        /// </summary>
        public List<VoucherDonateInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = this.voucherDonateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.GetList(...):" + e.Message);
            }
        }

        #endregion
        /// <summary>
        /// Builds one new entity per row. A DBNull column is skipped, so that property keeps its
        /// default. Every column read here must exist in the table, because the DataRow indexer
        /// throws for an unknown column name. Voucher_Code is not mapped, so entities from GetList
        /// leave it unset.
        /// </summary>
        private System.Collections.Generic.List<VoucherDonateInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<VoucherDonateInfo> list = new List<VoucherDonateInfo>();
            VoucherDonateInfo entity = null;
            // An empty table yields an empty list; a null table throws, and the GetList callers
            // rewrap that error.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new VoucherDonateInfo();
                DataRow dataRow = dtb.Rows[i];

                if (dataRow["RID"] != System.DBNull.Value)
                {
                    // RID and Operate_Date go through Convert; every other column is copied as
                    // text with ToString.
                    entity.RID = Convert.ToInt32(dataRow["RID"]);
                }
                if (dataRow["Shop_Code"] != System.DBNull.Value)
                {
                    entity.Shop_Code = dataRow["Shop_Code"].ToString();
                }
                if (dataRow["Shop_Name"] != System.DBNull.Value)
                {
                    entity.Shop_Name = dataRow["Shop_Name"].ToString();
                }
                if (dataRow["Donate_Type"] != System.DBNull.Value)
                {
                    entity.Donate_Type = dataRow["Donate_Type"].ToString();
                }
                if (dataRow["Donate_BizNo"] != System.DBNull.Value)
                {
                    entity.Donate_BizNo = dataRow["Donate_BizNo"].ToString();
                }
                if (dataRow["BizNo"] != System.DBNull.Value)
                {
                    entity.BizNo = dataRow["BizNo"].ToString();
                }
                if (dataRow["VoucherNo"] != System.DBNull.Value)
                {
                    entity.VoucherNo = dataRow["VoucherNo"].ToString();
                }
                if (dataRow["CardNo"] != System.DBNull.Value)
                {
                    entity.CardNo = dataRow["CardNo"].ToString();
                }
                if (dataRow["MemberID"] != System.DBNull.Value)
                {
                    entity.MemberID = dataRow["MemberID"].ToString();
                }
                if (dataRow["Name"] != System.DBNull.Value)
                {
                    entity.Name = dataRow["Name"].ToString();
                }
                if (dataRow["MobileNo"] != System.DBNull.Value)
                {
                    entity.MobileNo = dataRow["MobileNo"].ToString();
                }
                if (dataRow["Customer_Type"] != System.DBNull.Value)
                {
                    entity.Customer_Type = dataRow["Customer_Type"].ToString();
                }
                if (dataRow["Bill_Status"] != System.DBNull.Value)
                {
                    entity.Bill_Status = dataRow["Bill_Status"].ToString();
                }
                if (dataRow["Bill_Type"] != System.DBNull.Value)
                {
                    entity.Bill_Type = dataRow["Bill_Type"].ToString();
                }
                if (dataRow["BCX_BizNo"] != System.DBNull.Value)
                {
                    entity.BCX_BizNo = dataRow["BCX_BizNo"].ToString();
                }
                if (dataRow["CX_BizNo"] != System.DBNull.Value)
                {
                    entity.CX_BizNo = dataRow["CX_BizNo"].ToString();
                }
                if (dataRow["Operate_Date"] != System.DBNull.Value)
                {
                    entity.Operate_Date = Convert.ToDateTime(dataRow["Operate_Date"]);
                }
                if (dataRow["Operator_Code"] != System.DBNull.Value)
                {
                    entity.Operator_Code = dataRow["Operator_Code"].ToString();
                }
                if (dataRow["Operator_Name"] != System.DBNull.Value)
                {
                    entity.Operator_Name = dataRow["Operator_Name"].ToString();
                }
                if (dataRow["Remark"] != System.DBNull.Value)
                {
                    entity.Remark = dataRow["Remark"].ToString();
                }

                list.Add(entity);
            }

            // Rows keep the order the data layer returned them in.
            return list;
        }
    }
}
