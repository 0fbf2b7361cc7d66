/*
 * Business-layer access to charge book master records and their item rows. Every public method
 * delegates to one of two data-access objects built in the constructor. Any exception is rethrown
 * as a new Exception whose message is CODE_PATH, the method name and the inner message. Add writes
 * the master row and then each item inside the caller's transaction, giving every item the new
 * master id. Update checks name uniqueness through ExistsByName before saving. GetList fetches a
 * DataTable through the data layer's GetDataList and maps it row by row with
 * ConvertDataTableToEntityList.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using PRINENOR.Modules.Membershop.Core.Models.Consume;

namespace PRINENOR.Modules.Membershop.Core.Business.Consume
{
    public class ChargeBookMaster
    {
        #region 1 Private Fields
        /// <summary>
        /// Prefix for rethrown messages; a failure in Delete yields a message starting
        /// "Core.ChargeBookMaster.ChargeBookMaster.Delete(...):" followed by the inner exception's
        /// message.
        /// </summary>
        private const string CODE_PATH = "Core.ChargeBookMaster.";

        /// <summary>
        /// Master-row data access, created once per instance; every method except Add's item loop
        /// goes through this object.
        /// </summary>
        private DataAccess.Consume.ChargeBookMaster chargeBookMasterObj;
        /// <summary>
        /// Item-row data access, used only by Add to insert the lines belonging to a new master.
        /// </summary>
        private DataAccess.Consume.ChargeBookItem chargeBookItemObj;
        #endregion


        #region 2 Constructor
        public ChargeBookMaster()
        {
            this.chargeBookMasterObj = new DataAccess.Consume.ChargeBookMaster();
            this.chargeBookItemObj = new DataAccess.Consume.ChargeBookItem();
        }
        #endregion

        #region 3 Methods
        #region 3.1 Add
        /// <summary>
        /// 添加一个新的会员消费收银流水帐
        /// </summary>
        /// <param name="entity">ChargeBookMasterInfo实体对象</param>
        public bool Add(ChargeBookMasterInfo entity, SqlTransaction trans, out string errorMsg, params object[] args)
        {
            // The out parameter must be assigned before any return; Add never sets it to anything
            // else, so its failures reach the caller only as exceptions.
            errorMsg = null;
            try
            {
                int masterId = 0;
                // The data layer reports the new master key through masterId; a false result is
                // turned into an exception, which the catch below wraps again with the Add prefix.
                if (!this.chargeBookMasterObj.Insert(entity, trans, out masterId))
                {
                    throw new Exception("插入ChargeMaster记录失败！");
                }

                // With an empty ChargeItems collection only the master row is written and Add
                // still returns true; a null collection makes foreach throw, and that is wrapped
                // by the catch.
                foreach (ChargeBookItemInfo chargeBookItem in entity.ChargeItems)
                {
                    // The key must be set before the item insert so each item row points at the
                    // master just created; this overwrites MasterID on the caller's own item
                    // objects.
                    chargeBookItem.MasterID = masterId;
                    // The same transaction is passed on, and this method neither commits nor rolls
                    // back. If an item fails midway, the master and earlier items stay pending in
                    // the caller's transaction until the caller decides.
                    if (!this.chargeBookItemObj.Insert(chargeBookItem, trans))
                    {
                        throw new Exception("插入ChargeBookItem记录失败！");
                    }
                }

                // Reached only when the master and every item inserted; every failure path throws,
                // so false is never returned.
                return true;
            }
            catch (Exception ex)
            {
                // Also catches the two exceptions thrown above, so their text ends up nested after
                // this prefix.
                throw new Exception(CODE_PATH + "ChargeBookMaster.Add(...):" + ex.Message);
            }
        }
        #endregion

        #region 3.2 Delete
        /// <summary>
        /// 删除一个了会员消费收银流水帐，根据Book_ID
        /// </summary>
        /// <param name="book_ID">会员消费收银流水帐Book_ID</param>
        public bool Delete(int book_ID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Takes no transaction, so the delete runs on its own and cannot be grouped with
                // other writes through this method.
                return this.chargeBookMasterObj.Delete(book_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.Delete(...):" + ex.Message);
            }
        }
        #endregion

        #region 3.3 Update
        /// <summary>
        /// 更新会员消费收银流水帐
        /// </summary>
        /// <param name="entity">会员消费收银流水帐实体对象</param>
        public bool Update(ChargeBookMasterInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The uniqueness lookup runs only when the name changed. For example, with oldName
                // "A" and Shop_Name "A", the lookup is skipped; with Shop_Name "B",
                // ExistsByName("B") is queried. The comparison is ordinal and case-sensitive, and
                // the check and the update are separate calls with no shared transaction.
                if (entity.Shop_Name != oldName && this.ExistsByName(entity.Shop_Name))
                {
                    // A duplicate is reported through errorMsg and a false return rather than an
                    // exception, so callers must check both.
                    errorMsg = "系统中已经存在名称为[" + entity.Shop_Name + "]的会员消费收银流水帐主记录！";
                    return false;
                }

                // The update is reached only after the name check passes; its boolean result comes
                // straight from the data layer.
                return this.chargeBookMasterObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region 3.4 ExistsByID
        /// <summary>
        /// 判断系统中是否存在信息，根据主键
        /// </summary>
        /// <param name="book_ID">会员消费收银流水帐Book_ID</param>
        public bool ExistsByID(int book_ID)
        {
            try
            {
                // The lookup is by primary key only; any data-layer error becomes a wrapped
                // exception instead of a false result.
                return this.chargeBookMasterObj.ExistsByID(book_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.ExistsByID(...):" + ex.Message);
            }
        }
        #endregion

        #region 3.5 ExistsByName
        /// <summary>
        /// 判断系统中是否存在记录，根据Shop_Name
        /// </summary>
        /// <param name="shop_Name">会员消费收银流水帐Shop_Name</param>
        public bool ExistsByName(string shop_Name)
        {
            try
            {
                // The same lookup that Update relies on for its duplicate-name check.
                return this.chargeBookMasterObj.ExistsByName(shop_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.ExistsByName(...):" + ex.Message);
            }
        }
        #endregion

        #region 3.6 GetEntity
        /// <summary>
        /// 获取会员消费收银流水帐主记录
        /// </summary>
        /// <param name="book_ID">会员消费收银流水帐Book_ID</param>
        public ChargeBookMasterInfo GetEntity(int book_ID)
        {
            try
            {
                // The result, including what is returned for an unknown id, is whatever the data
                // layer returns.
                return this.chargeBookMasterObj.GetEntity(book_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        #region 3.6 GetEntityByBizNo
        /// <summary>
        /// 获取会员消费收银流水帐主记录
        /// </summary>
        /// <param name="bizNo">会员消费收银流水帐BizNo</param>
        public ChargeBookMasterInfo GetEntityByBizNo(string bizNo)
        {
            try
            {
                // The business number is passed through unchanged for the data layer to match
                // against BizNo.
                return this.chargeBookMasterObj.GetEntityByBizNo(bizNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        #region 3.7 GetDataList
        /// <summary>
        /// 获取会员消费收银流水帐主记录
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序(包括升序asc和降序desc)</param>
        public System.Data.DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The filter and ordering strings are handed unchanged to the data layer; GetList
                // uses the same call before mapping rows to entities.
                return this.chargeBookMasterObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员消费收银流水帐主记录
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序(包括升序asc和降序desc)</param>
        public System.Data.DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged variant; how currPage and pageSize select rows is decided entirely by the
                // data layer.
                return this.chargeBookMasterObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region 3.7 GetDataListCnt
        /// <summary>
        /// 获取会员消费收银流水帐总数
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts the rows for a filter string of the same form that GetDataList accepts.
                return this.chargeBookMasterObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 3.8 GetTotalCharges
        /// <summary>
        /// 获取会员消费收银流水帐消费总金额
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="totalCharges">消费总金额</param>
        public void GetTotalCharges(string sqlFilter, out decimal totalCharges)
        {
            try
            {
                // totalCharges is assigned by the data layer; if that call throws, the wrapped
                // exception propagates and no total is returned.
                this.chargeBookMasterObj.GetTotalCharges(sqlFilter, out totalCharges);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetTotalCharges(...):" + ex.Message);
            }
        }
        #endregion

        #region 3.9 GetList
        /// <summary>
        /// 获取会员消费收银流水帐列表
        /// </summary>
        /// <param name="sqlCondition">查询条件</param>
        /// <param name="orderBy">排序(包括升序asc和降序desc)</param>
        public List<ChargeBookMasterInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // The table returned here must contain every column that
                // ConvertDataTableToEntityList reads, or the mapping throws.
                System.Data.DataTable dtb = this.chargeBookMasterObj.GetDataList(sqlCondition, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员消费收银流水帐列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序(包括升序asc和降序desc)</param>
        public List<ChargeBookMasterInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                System.Data.DataTable dtb = this.chargeBookMasterObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // The paged rows are mapped exactly as in the unpaged overload, so the list holds
                // at most one page of entities.
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.GetList(...):" + ex.Message);
            }
        }
        #endregion

        #region 3.10 ConvertDataTableToEntityList
        /// <summary>
        /// ConvertDataTableToEntityList
        /// </summary>
        private List<ChargeBookMasterInfo> ConvertDataTableToEntityList(System.Data.DataTable dtb)
        {
            // A table with zero rows yields an empty list, not null; a null table throws when Rows
            // is read, and the calling GetList wraps that.
            List<ChargeBookMasterInfo> chargeList = new List<ChargeBookMasterInfo>();
            ChargeBookMasterInfo entity = null;

            // Rows are mapped in table order, so the list keeps the ordering produced by orderBy.
            for (int counter = 0; counter < dtb.Rows.Count; counter++)
            {
                // A fresh entity for each row keeps list elements from sharing state.
                entity = new ChargeBookMasterInfo();
                System.Data.DataRow dr = dtb.Rows[counter];

                // Each indexer lookup throws if the column is absent; a DBNull value leaves the
                // property at its default instead of failing.
                if (dr["Book_ID"] != DBNull.Value)
                {
                    // Convert.ToInt32 accepts numeric values or numeric strings; any other content
                    // throws and is wrapped by the calling GetList.
                    entity.Book_ID = Convert.ToInt32(dr["Book_ID"]);
                }
                if (dr["Shop_Code"] != DBNull.Value)
                {
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                }
                if (dr["Shop_Name"] != DBNull.Value)
                {
                    entity.Shop_Name = dr["Shop_Name"].ToString();
                }

                if (dr["BizID"] != DBNull.Value)
                {
                    entity.BizID = Convert.ToInt32(dr["BizID"]);
                }
                if (dr["Charge_Biz_Type"] != DBNull.Value)
                {
                    entity.Charge_Biz_Type = dr["Charge_Biz_Type"].ToString();
                }

                if (dr["BizNo"] != DBNull.Value)
                {
                    entity.BizNo = dr["BizNo"].ToString();
                }
                if (dr["CardNo"] != DBNull.Value)
                {
                    entity.CardNo = dr["CardNo"].ToString();
                }
                if (dr["MemberID"] != DBNull.Value)
                {
                    // MemberID is kept as text, unlike the integer Book_ID and BizID.
                    entity.MemberID = dr["MemberID"].ToString();
                }
                if (dr["Name"] != DBNull.Value)
                {
                    entity.Name = dr["Name"].ToString();
                }
                if (dr["Sex"] != DBNull.Value)
                {
                    entity.Sex = dr["Sex"].ToString();
                }
                if (dr["MobileNo"] != DBNull.Value)
                {
                    entity.MobileNo = dr["MobileNo"].ToString();
                }
                if (dr["Operate_Date"] != DBNull.Value)
                {
                    // Convert.ToDateTime converts a DateTime column value directly; string values
                    // are parsed using the current culture.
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
                if (dr["PayType_Desc"] != DBNull.Value)
                {
                    entity.PayType_Desc = dr["PayType_Desc"].ToString();
                }
                if (dr["Charges"] != DBNull.Value)
                {
                    // Converted to decimal so monetary amounts keep exact fractional digits.
                    entity.Charges = Convert.ToDecimal(dr["Charges"]);
                }
                if (dr["Donate_Points"] != DBNull.Value)
                {
                    // Points are read as a whole number; a fractional value in the column is
                    // rounded by Convert.ToInt32.
                    entity.Donate_Points = Convert.ToInt32(dr["Donate_Points"]);
                }
                if (dr["Customer_Type"] != DBNull.Value)
                {
                    entity.Customer_Type = dr["Customer_Type"].ToString();
                }
                if (dr["Gift_Desc"] != DBNull.Value)
                {
                    entity.Gift_Desc = dr["Gift_Desc"].ToString();
                }
                if (dr["Remark"] != DBNull.Value)
                {
                    entity.Remark = dr["Remark"].ToString();
                }
                if (dr["Bill_Status"] != DBNull.Value)
                {
                    entity.Bill_Status = dr["Bill_Status"].ToString();
                }
                if (dr["Bill_Type"] != DBNull.Value)
                {
                    entity.Bill_Type = dr["Bill_Type"].ToString();
                }
                if (dr["BCX_BizNo"] != DBNull.Value)
                {
                    entity.BCX_BizNo = dr["BCX_BizNo"].ToString();
                }
                if (dr["CX_BizNo"] != DBNull.Value)
                {
                    entity.CX_BizNo = dr["CX_BizNo"].ToString();
                }
                if (dr["Settle_Account_Flag"] != DBNull.Value)
                {
                    entity.Settle_Account_Flag = dr["Settle_Account_Flag"].ToString();
                }

                // Added only after every column has been checked, so each entity is complete when
                // it enters the list.
                chargeList.Add(entity);
            }

            return chargeList;
        }
        #endregion

        #region 3.11 UpdateBillStatus
        /// <summary>
        /// 更新会员消费收银流水帐-单据状态
        /// </summary>
        /// <param name="key">会员消费收银流水帐主键</param>
        public bool UpdateBillStatus(int key, string billStatus, SqlTransaction trans)
        {
            try
            {
                // Runs inside the caller's transaction so the status change can commit or roll
                // back together with related writes.
                return this.chargeBookMasterObj.UpdateBillStatus(key, billStatus, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.UpdateBillStatus(...):" + ex.Message);
            }
        }
        #endregion

        #region 3.12 UpdateCXBizNo
        /// <summary>
        /// 更新会员消费收银流水帐-注销业务主键-CX_BizNo
        /// </summary>
        /// <param name="key">会员消费收银流水帐主键</param>
        public bool UpdateCXBizNo(int key, string cxBizNo, SqlTransaction trans)
        {
            try
            {
                // Also enlisted in the caller's transaction; the new CX_BizNo value is passed
                // through as given.
                return this.chargeBookMasterObj.UpdateCXBizNo(key, cxBizNo, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookMaster.UpdateCXBizNo(...):" + ex.Message);
            }
        }
        #endregion
        #endregion
    }
}
