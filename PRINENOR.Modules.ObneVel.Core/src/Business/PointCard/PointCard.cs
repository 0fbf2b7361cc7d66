/*
 * Business layer for point cards, where each card row is kept together with its charge item rows.
 * The class wraps two data-access objects so that a card and its items are added, replaced or
 * deleted inside one TransactionWrapper transaction. Add, Update and Delete first run checks that
 * can end early with false and an errorMsg: a duplicate name, or rows already found through
 * MemberPointCard for the card ID. They return true only when every result they test is true and
 * the scope was completed. Reads pass straight to the card data-access object, and GetEntity and
 * GetList turn DataTable rows into PointCardInfo objects. Every public method apart from the
 * constructor catches any exception and throws a new Exception whose message is CODE_PATH, the
 * method name and the inner message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.PointCard;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.DataAccess;
using PRINENOR.Modules.ObneVel.Core.DataAccess.PointCard;

namespace PRINENOR.Modules.ObneVel.Core.Business.PointCard
{
    public class PointCard
    {
        /// <summary>
        /// Prefix for wrapped exception messages; a failure in Add, for example, produces
        /// "Core.PointCard.PointCard.Add(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.PointCard.";

        /// <summary>
        /// Data-access object for the card rows; the fully qualified type name is needed because
        /// this business class is also called PointCard, and the simple name would resolve to it.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.PointCard.PointCard pointCardObj;
        /// <summary>
        /// Data-access object for the charge item rows, which are tied to a card through their
        /// PointCard_ID value.
        /// </summary>
        private PointCardChargeItem chargeItemObj;

        public PointCard()
		{
            pointCardObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.PointCard.PointCard();
            chargeItemObj = new PointCardChargeItem();
		}

        /// <summary>
        ///插入一条记录
        /// </summary>
        /// <param name="entity">实体对象</param>
        public bool Add(PointCardInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg is set only by the early duplicate-name return; on the plain false return
            // at the end it stays null.
            errorMsg = null;
            try
            {
                // The name check runs outside the transaction, before any new ID is taken.
                if (this.ExistsByName(entity.PointCard_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.PointCard_Name + "]的计次消费卡！";
                    return false;
                }

                // The new key comes from DBUtils.GetMaxValue on PointCard_ID of the prefixed
                // PointCards table and is then handled as a string.
                int maxId = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "PointCards", "PointCard_ID", true);
                string newPKID = maxId.ToString();
                // A result of 1 is replaced by 10001, so that value starts the numbering; any
                // other result is used unchanged, e.g. 10007 stays 10007.
                if (newPKID == "1")
                {
                    newPKID = "10001";
                }
                using (TransactionWrapper scope = new TransactionWrapper())
                {
                    try
                    {
                        scope.BeginTrans();

                        // The card and every charge item receive the same newPKID before they are
                        // inserted, which is what links the item rows to the card.
                        entity.PointCard_ID = newPKID;
                        bool cardInserted = this.pointCardObj.Insert(entity, scope.Transaction);

                        // itemsInserted is never changed, so the Insert results for charge items are ignored
                        // here; only an exception from an item insert rolls the card back.
                        bool itemsInserted = true;
                        foreach (PointCardChargeItemInfo chargeItem in entity.ChargeItems)
                        {
                            chargeItem.PointCard_ID = newPKID;
                            chargeItemObj.Insert(chargeItem, scope.Transaction);
                        }
                        // Complete runs only when the card insert returned true; otherwise control
                        // leaves the using block without Complete and the method returns false.
                        if (cardInserted)
                        {
                            if (itemsInserted)
                            {
                                scope.Complete();
                                return true;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from the inserts rolls the transaction back and is
                        // rethrown to the outer catch, which wraps it with CODE_PATH.
                        scope.Rollback();
                        throw;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCard.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        ///删除一条记录
        /// </summary>
        public bool Delete(string pointCard_ID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                #region 检查
                // Deletion is refused when MemberPointCard returns any row for this card ID; this
                // check runs before the transaction starts.
                MemberPointCard bll = new MemberPointCard();
                DataTable dtbCheck = bll.GetDataList(PointCardIdFilter(pointCard_ID), "RID ASC");
                if (dtbCheck != null && dtbCheck.Rows.Count > 0)
                {
                    errorMsg = "该卡已经存在销售记录，不允许删除！";
                    return false;
                }
                #endregion
                using (TransactionWrapper scope = new TransactionWrapper())
                {
                    try
                    {
                        scope.BeginTrans();

                        // Both deletes run before either result is tested, and both must return
                        // true for the scope to be completed.
                        bool cardDeleted = pointCardObj.Delete(pointCard_ID, scope.Transaction);
                        bool itemsDeleted = chargeItemObj.DeleteByMasterID(pointCard_ID, scope.Transaction);
                        if (cardDeleted)
                        {
                            if (itemsDeleted)
                            {
                                scope.Complete();
                                return true;
                            }
                        }
                 
                    }
                    catch (Exception)
                    {
                        scope.Rollback();
                        throw;
                    }
                }
                // Reached when Complete was skipped; like Add and Update this path returns
                // false.
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCard.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        ///更新一条记录
        /// </summary>
        public bool Update(PointCardInfo entity, string  oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The name check is skipped when the name is unchanged, so a card does not clash
                // with its own name; a rename to any existing name is refused.
                if (entity.PointCard_Name != oldName && this.ExistsByName(entity.PointCard_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.PointCard_Name + "]的计次消费卡！";
                    return false;
                }

                #region 检查
                MemberPointCard bll = new MemberPointCard();
                // As in Delete, any MemberPointCard row for the card ID blocks the change.
                DataTable dtbCheck = bll.GetDataList(PointCardIdFilter(entity.PointCard_ID), "RID ASC");
                if (dtbCheck != null && dtbCheck.Rows.Count > 0)
                {
                    errorMsg = "该卡已经存在销售记录，不允许修改！";
                    return false;
                }
                #endregion


                using (TransactionWrapper scope = new TransactionWrapper())
                {
                    try
                    {
                        scope.BeginTrans();

                        // Charge items are replaced, not merged: all rows for the card are
                        // deleted, and the list in entity.ChargeItems is inserted again in the
                        // same transaction.
                        bool cardUpdated = pointCardObj.Update(entity, scope.Transaction);
                        bool itemsDeleted = chargeItemObj.DeleteByMasterID(entity.PointCard_ID, scope.Transaction);

                        // itemsInserted starts false, so an update whose ChargeItems list is empty never
                        // completes and returns false.
                        bool itemsInserted = false;
                        foreach (PointCardChargeItemInfo chargeItem in entity.ChargeItems)
                        {
                            chargeItem.PointCard_ID = entity.PointCard_ID;
                            // itemsInserted holds the result of the last insert tried, and the
                            // loop stops at the first false. For items A, B and C with B failing,
                            // C is never inserted and the update is not completed.
                            itemsInserted = chargeItemObj.Insert(chargeItem, scope.Transaction);
                            if (!itemsInserted)
                                break;
                        }

                        // All three results must be true before Complete; any false leaves the
                        // scope without Complete and the method returns false.
                        if (cardUpdated)
                            if (itemsDeleted)
                                if (itemsInserted)
                                {
                                    scope.Complete();
                                    return true;
                                }
                    }
                    catch (Exception)
                    {
                        scope.Rollback();
                        throw;
                    }
                }
                return  false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCard.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新指定记录状态
        /// </summary>
        /// <param name="key">主键</param>
        /// <param name="value">状态</param>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                return pointCardObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCard.UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检查积点消费卡名称是否存在
        /// </summary>
        /// <param name="pointCard_Name">积点消费卡名称</param>  
        public bool ExistsByName(string pointCard_Name)
        {
            try
            {
                return pointCardObj.ExistsByName(pointCard_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCard.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体对象
        /// </summary>
        /// <param name="pointCard_ID">积点消费卡ID</param>
        public PointCardInfo GetEntity(string pointCard_ID, bool loadChageItems)
        {
            try
            {
                // The result may be null; charge items are loaded only for an entity whose
                // PointCard_ID is not empty.
                PointCardInfo item = pointCardObj.GetEntity(pointCard_ID);
                if (item != null && !string.IsNullOrEmpty(item.PointCard_ID))
                {
                    // Items are fetched with the same quoted ID filter used by the sale checks,
                    // ordered by RID ascending.
                    DataTable dtbChargeItems = chargeItemObj.GetDataList(PointCardIdFilter(pointCard_ID), "RID ASC");
                    // When no item rows are found, item.ChargeItems is left as PointCardInfo set
                    // it.
                    if (dtbChargeItems != null && dtbChargeItems.Rows.Count > 0)
                    {
                        List<PointCardChargeItemInfo> list = new List<PointCardChargeItemInfo>();
                        PointCardChargeItemInfo rtnEntity = null;

                        for (int i = 0; i < dtbChargeItems.Rows.Count; i++)
                        {
                            rtnEntity = new PointCardChargeItemInfo();
                            DataRow dr = dtbChargeItems.Rows[i];

                            // Each column is copied only when it is not DBNull, so a null column
                            // leaves the property at its default; a missing column throws from the
                            // DataRow indexer.
                            if (dr["RID"] != DBNull.Value)
                                rtnEntity.RID = Convert.ToInt32(dr["RID"]);
                            if (dr["PointCard_ID"] != DBNull.Value)
                                rtnEntity.PointCard_ID = dr["PointCard_ID"].ToString();
                            if (dr["Item_Type"] != DBNull.Value)
                                rtnEntity.Item_Type = dr["Item_Type"].ToString();
                            if (dr["Item_Code"] != DBNull.Value)
                                rtnEntity.Item_Code = dr["Item_Code"].ToString();
                            if (dr["Item_Name"] != DBNull.Value)
                                rtnEntity.Item_Name = dr["Item_Name"].ToString();
                            if (dr["Unit"] != DBNull.Value)
                                rtnEntity.Unit = dr["Unit"].ToString();
                            if (dr["Price"] != DBNull.Value)
                                rtnEntity.Price = Convert.ToDecimal(dr["Price"]);
                            if (dr["Discounted_Price"] != DBNull.Value)
                                rtnEntity.Discounted_Price = Convert.ToDecimal(dr["Discounted_Price"]);
                            if (dr["Quantity"] != DBNull.Value)
                                rtnEntity.Quantity = Convert.ToDecimal(dr["Quantity"]);

                            list.Add(rtnEntity);
                        }
                        // The finished list replaces ChargeItems in a single assignment after all
                        // rows are read.
                        item.ChargeItems = list;
                    }
                }
                return item;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCard.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录列表
        /// </summary>
        /// <param name="sqlFilter">SQL过虑条件</param>
        /// <param name="orderBy">排序(不带“ORDER BY”字符)</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return pointCardObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCard.GetDataList(...):" + ex.Message);
            }  
        }

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">SQL过虑条件</param>
        /// <param name="orderBy">排序(不带“ORDER BY”字符)</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging is done by the data-access layer; currPage and pageSize are passed
                // through without checks.
                return pointCardObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCard.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取符合SQL过滤条件的记录数
        /// </summary>    
        /// <param name="sqlFilter">SQL过虑条件</param>
        /// <returns>记录数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return pointCardObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCard.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="sqlCondition">SQL过虑条件</param>
        /// <param name="orderBy">排序(不带“ORDER BY”字符)</param>
        public List<PointCardInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Runs the same query as GetDataList and converts the rows; both GetList overloads
                // share ConvertDataTableToEntityList.
                DataTable dtb = pointCardObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCard.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">SQL过虑条件</param>
        /// <param name="orderBy">排序(不带“ORDER BY”字符)</param>
        public List<PointCardInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = this.pointCardObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCard.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Builds a PointCard_ID equality filter and doubles each single quote so the value stays
        /// one quoted SQL literal. For example, O'1 becomes PointCard_ID='O''1'. A null ID throws
        /// NullReferenceException at ToString.
        /// </summary>
        private static string PointCardIdFilter(string pointCard_ID)
        {
            return "PointCard_ID='" + pointCard_ID.ToString().Replace("'", "''") + "'";
        }

        /// <summary>
        /// Maps each row to a new PointCardInfo in table order. dtb must not be null, an empty
        /// table gives an empty list, and every listed column must exist or the indexer throws;
        /// DBNull columns keep the property default.
        /// </summary>
        private List<PointCardInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<PointCardInfo> list = new List<PointCardInfo>();
            PointCardInfo rtnEntity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                rtnEntity = new PointCardInfo();
                DataRow dr = dtb.Rows[i];

                if (dr["PointCard_ID"] != DBNull.Value)
                    rtnEntity.PointCard_ID = dr["PointCard_ID"].ToString();
                if (dr["PointCard_Type"] != DBNull.Value)
                    rtnEntity.PointCard_Type = dr["PointCard_Type"].ToString();
                if (dr["PointCard_Name"] != DBNull.Value)
                    rtnEntity.PointCard_Name = dr["PointCard_Name"].ToString();
                if (dr["PointCard_Price"] != DBNull.Value)
                    rtnEntity.PointCard_Price = Convert.ToDecimal(dr["PointCard_Price"]);
                if (dr["PointCard_SrvCount"] != DBNull.Value)
                    rtnEntity.PointCard_SrvCount = Convert.ToInt32(dr["PointCard_SrvCount"]);
                if (dr["PointCard_ValidTerm_Number"] != DBNull.Value)
                    rtnEntity.PointCard_ValidTerm_Number = Convert.ToInt32(dr["PointCard_ValidTerm_Number"]);
                if (dr["PointCard_ValidTerm_Unit"] != DBNull.Value)
                    rtnEntity.PointCard_ValidTerm_Unit = dr["PointCard_ValidTerm_Unit"].ToString();
                if (dr["Remark"] != DBNull.Value)
                    rtnEntity.Remark = dr["Remark"].ToString();
                if (dr["Create_Date"] != DBNull.Value)
                    rtnEntity.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
                if (dr["Operator_Code"] != DBNull.Value)
                    rtnEntity.Operator_Code = dr["Operator_Code"].ToString();  
                if (dr["Operator_Name"] != DBNull.Value)
                    rtnEntity.Operator_Name = dr["Operator_Name"].ToString();
                if (dr["Shop_Name"] != DBNull.Value)
                    rtnEntity.Shop_Name = dr["Shop_Name"].ToString();
                if (dr["Shop_Code"]  != DBNull.Value)
                    rtnEntity.Shop_Code = dr["Shop_Code"].ToString(); 
                if (dr["Status"] != DBNull.Value)
                    rtnEntity.Status = dr["Status"].ToString();

                list.Add(rtnEntity);
            }
            return list;
        }

    }



}
