/*
 * Wraps the data-access ChargeBookMaster and ChargeBookItem objects in a business layer for charge
 * book records, which are master rows that own item rows. Add first inserts the master inside the
 * caller's transaction, then stamps the generated key on each child item and inserts it in that
 * same transaction. Update rejects a shop name already in use before delegating. The query methods
 * pass filter and order strings straight through, and the list variants map the returned DataTable
 * into entities. Every public method rewraps failures in a new Exception whose message is
 * CODE_PATH, the method label and the inner message text.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Consume;
using System.Data.SqlClient;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;

namespace PRINENOR.Modules.ObneVel.Core.Business.Consume {
    public class ChargeBookMaster {

        #region const
        /// <summary>
        /// Prefix for every rewrapped message, followed by "ChargeBookMaster.&lt;Method&gt;(...):",
        /// so a failing Delete reads "Core.ChargeBookMaster.ChargeBookMaster.Delete(...):" plus the
        /// inner message.
        /// </summary>
        private const string CODE_PATH = "Core.ChargeBookMaster.";
        #endregion

        #region 交易方法
        /// <summary>
        /// Master-row data access, used by every public method in this class.
        /// </summary>
        private DataAccess.Consume.ChargeBookMaster chargeBookMasterObj;
        /// <summary>
        /// Item-row data access; only Add uses it.
        /// </summary>
        private DataAccess.Consume.ChargeBookItem chargeBookItemObj;

        public ChargeBookMaster() {
            chargeBookMasterObj = new DataAccess.Consume.ChargeBookMaster();
            chargeBookItemObj = new DataAccess.Consume.ChargeBookItem();
        }

        /// <summary>
        /// Success returns true and leaves errorMsg null; any failure is thrown, never reported
        /// through errorMsg. Commit and rollback are left to whoever owns trans, so a throw midway
        /// leaves earlier inserts pending in that transaction.
        /// </summary>
        public bool Add(ChargeBookMasterInfo entity, SqlTransaction trans, out string errorMsg, params object[] args) {
            errorMsg = null;
            int id;
            try {
                id = 0;

                // The master must go in first because its generated key becomes the MasterID of
                // every item inserted below.
                if (!chargeBookMasterObj.Insert(entity, trans, out id)) {
                    throw new Exception("插入ChargeMaster记录失败！");
                }

                // An empty ChargeItems list inserts the master alone; any MasterID the caller set
                // on an item is overwritten with the new key.
                foreach (ChargeBookItemInfo item in entity.ChargeItems) {
                    item.MasterID = id;
                    if (!(chargeBookItemObj.Insert(item, trans))) {
                        throw new Exception("插入ChargeBookItem记录失败！");
                    }
                }

                return true;
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "ChargeBookMaster.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Runs outside any transaction, and the result is whatever the data layer reports.
        /// </summary>
        public bool Delete(int book_ID, out string errorMsg, params object[] args) {
            errorMsg = null;
            try {
                return chargeBookMasterObj.Delete(book_ID);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "ChargeBookMaster.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Returns false with errorMsg set only for a duplicate name; otherwise returns the data
        /// layer's update result.
        /// </summary>
        public bool Update(ChargeBookMasterInfo entity, string oldName, out string errorMsg, params object[] args) {
            errorMsg = null;
            try {
                // The lookup runs only when the name changed, so saving a record under its
                // unchanged name, old "A" and new "A", never clashes with itself.
                if (entity.Shop_Name != oldName && ExistsByName(entity.Shop_Name)) {
                    errorMsg = "系统中已经存在名称为[" + entity.Shop_Name + "]的会员消费收银流水帐主记录！";
                    return false;
                }
                return chargeBookMasterObj.Update(entity);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "ChargeBookMaster.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region 判断方法
        public bool ExistsByID(int book_ID) {
            try {
                return chargeBookMasterObj.ExistsByID(book_ID);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "ChargeBookMaster.ExistsByID(...):" + ex.Message);
            }
        }

        //不能有同名
        public bool ExistsByName(string shop_Name) {
            try {
                // Update calls this to keep shop names unique.
                return chargeBookMasterObj.ExistsByName(shop_Name);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "ChargeBookMaster.ExistsByName(...):" + ex.Message);
            }
        }
        #endregion

        #region 查询方法
        public ChargeBookMasterInfo GetEntity(int book_ID) {
            try {
                return chargeBookMasterObj.GetEntity(book_ID);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetEntity(...):" + ex.Message);
            }
        }

        public ChargeBookMasterInfo GetEntityByBizNo(string bizNo) {
            try {
                return chargeBookMasterObj.GetEntityByBizNo(bizNo);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// sqlFilter and orderBy are handed to the data layer unchanged; their syntax is whatever
        /// that layer accepts.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy) {
            try {
                return chargeBookMasterObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Paging is done by the data layer; currPage and pageSize go through untouched.
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy) {
            try {
                return chargeBookMasterObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetDataList(...):" + ex.Message);
            }
        }

        public int GetDataListCnt(string sqlFilter) {
            try {
                return chargeBookMasterObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// The total comes back through the out parameter, filled by the data layer.
        /// </summary>
        public void GetTotalCharges(string sqlFilter, out decimal totalCharges) {
            try {
                chargeBookMasterObj.GetTotalCharges(sqlFilter, out totalCharges);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetTotalCharges(...):" + ex.Message);
            }
        }

        public List<ChargeBookMasterInfo> GetList(string sqlCondition, string orderBy) {
            try {
                // Reuses the unpaged query and then maps rows to entities, so an empty result
                // gives an empty list.
                DataTable dt = chargeBookMasterObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetList(...):" + ex.Message);
            }
        }

        public List<ChargeBookMasterInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy) {
            try {
                DataTable dt = chargeBookMasterObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Each row becomes a new entity; a DBNull column leaves that property at its default.
        /// Every named column must exist in the table, or the DataRow indexer throws, and the
        /// calling GetList then rewraps that exception.
        /// </summary>
        private List<ChargeBookMasterInfo> ConvertDataTableToEntityList(DataTable dtb) {
            List<ChargeBookMasterInfo> entityList = new List<ChargeBookMasterInfo>();
            ChargeBookMasterInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++) {
                entity = new ChargeBookMasterInfo();
                DataRow dtr = dtb.Rows[i];

                if (dtr["Book_ID"] != DBNull.Value) {
                    // Convert.ToInt32 throws if the stored value cannot be read as an integer.
                    entity.Book_ID = Convert.ToInt32(dtr["Book_ID"]);
                }

                if (dtr["Shop_Code"] != DBNull.Value) {
                    entity.Shop_Code = dtr["Shop_Code"].ToString();
                }

                if (dtr["Shop_Name"] != DBNull.Value) {
                    entity.Shop_Name = dtr["Shop_Name"].ToString();
                }

                if (dtr["BizID"] != DBNull.Value) {
                    entity.BizID = Convert.ToInt32(dtr["BizID"]);
                }

                if (dtr["Charge_Biz_Type"] != DBNull.Value) {
                    entity.Charge_Biz_Type = dtr["Charge_Biz_Type"].ToString();
                }

                if (dtr["BizNo"] != DBNull.Value) {
                    entity.BizNo = dtr["BizNo"].ToString();
                }

                if (dtr["CardNo"] != DBNull.Value) {
                    entity.CardNo = dtr["CardNo"].ToString();
                }

                if (dtr["MemberID"] != DBNull.Value) {
                    entity.MemberID = dtr["MemberID"].ToString();
                }

                if (dtr["Name"] != DBNull.Value) {
                    entity.Name = dtr["Name"].ToString();
                }

                if (dtr["Sex"] != DBNull.Value) {
                    entity.Sex = dtr["Sex"].ToString();
                }

                if (dtr["MobileNo"] != DBNull.Value) {
                    entity.MobileNo = dtr["MobileNo"].ToString();
                }

                if (dtr["Operate_Date"] != DBNull.Value) {
                    // Convert.ToDateTime throws on a value it cannot parse as a date.
                    entity.Operate_Date = Convert.ToDateTime(dtr["Operate_Date"]);
                }

                if (dtr["Operator_Code"] != DBNull.Value) {
                    entity.Operator_Code = dtr["Operator_Code"].ToString();
                }

                if (dtr["Operator_Name"] != DBNull.Value) {
                    entity.Operator_Name = dtr["Operator_Name"].ToString();
                }

                if (dtr["PayType_Desc"] != DBNull.Value) {
                    entity.PayType_Desc = dtr["PayType_Desc"].ToString();
                }

                if (dtr["Charges"] != DBNull.Value) {
                    // Read as decimal, the same type that GetTotalCharges returns for the summed
                    // charges.
                    entity.Charges = Convert.ToDecimal(dtr["Charges"]);
                }

                if (dtr["Donate_Points"] != DBNull.Value) {
                    entity.Donate_Points = Convert.ToInt32(dtr["Donate_Points"]);
                }

                if (dtr["Customer_Type"] != DBNull.Value) {
                    entity.Customer_Type = dtr["Customer_Type"].ToString();
                }

                if (dtr["Gift_Desc"] != DBNull.Value) {
                    entity.Gift_Desc = dtr["Gift_Desc"].ToString();
                }

                if (dtr["Remark"] != DBNull.Value) {
                    entity.Remark = dtr["Remark"].ToString();
                }
                if (dtr["Bill_Status"] != DBNull.Value) {
                    entity.Bill_Status = dtr["Bill_Status"].ToString();
                }

                if (dtr["Bill_Type"] != DBNull.Value) {
                    entity.Bill_Type = dtr["Bill_Type"].ToString();
                }

                if (dtr["BCX_BizNo"] != DBNull.Value) {
                    entity.BCX_BizNo = dtr["BCX_BizNo"].ToString();
                }

                if (dtr["CX_BizNo"] != DBNull.Value) {
                    entity.CX_BizNo = dtr["CX_BizNo"].ToString();
                }

                if (dtr["Settle_Account_Flag"] != DBNull.Value) {
                    entity.Settle_Account_Flag = dtr["Settle_Account_Flag"].ToString();
                }

                entityList.Add(entity);
            }

            return entityList;
        }

        /// <summary>
        /// Runs inside the caller's transaction, so the status change commits or rolls back
        /// together with the caller's other work.
        /// </summary>
        public bool UpdateBillStatus(int key, string billStatus, SqlTransaction trans) {
            try {
                return chargeBookMasterObj.UpdateBillStatus(key, billStatus, trans);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "ChargeBookMaster.UpdateBillStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Like UpdateBillStatus, this joins the caller's transaction.
        /// </summary>
        public bool UpdateCXBizNo(int key, string cxBizNo, SqlTransaction trans) {
            try {
                return chargeBookMasterObj.UpdateCXBizNo(key, cxBizNo, trans);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "ChargeBookMaster.UpdateCXBizNo(...):" + ex.Message);
            }
        }

        #endregion

    }
}
