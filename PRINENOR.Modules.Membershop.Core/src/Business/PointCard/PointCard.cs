/*
 * Manages point cards through two data-access objects created in the constructor: one for card
 * rows and one for each card's charge items. Add, Delete and Update write the card and its items
 * inside one TransactionWrapper. They call BeginTrans first, call Complete only when the write
 * results pass, and call Rollback before rethrowing on an exception. Delete and Update first ask
 * the MemberPointCard business class for sale records of the card, and refuse to act when any
 * exist. GetEntity reads a card and then its charge items, while the list methods return cards
 * without items. Every public method rewraps exceptions with a method-path prefix and the original
 * message.
 */
using System;
using System.Data;
using System.Collections.Generic;

using PRINENOR.Modules.Membershop.Core.DataAccess.PointCard;
using PRINENOR.Modules.Membershop.Core.Models.PointCard;

namespace PRINENOR.Modules.Membershop.Core.Business.PointCard
{
    //计次消费卡PointCard业务逻辑类
    public class PointCard
    {
        ///<CodePath>Core.PointCard.</CodePath>

        private const string CODE_PATH = "Core.PointCard.";

        // 计次消费卡
        private PRINENOR.Modules.Membershop.Core.DataAccess.PointCard.PointCard pointCardObj;

        // 计次消费卡项目
        private PRINENOR.Modules.Membershop.Core.DataAccess.PointCard.PointCardChargeItem chargeItemObj;


         // 构造函数
        public PointCard()
        {
            // Both data-access objects live as long as this instance and are shared by all
            // methods. Inside a transaction, both receive the same scope.Transaction, so card and
            // item writes commit or roll back together.
            pointCardObj = new PRINENOR.Modules.Membershop.Core.DataAccess.PointCard.PointCard();
            chargeItemObj = new PRINENOR.Modules.Membershop.Core.DataAccess.PointCard.PointCardChargeItem();
        }

        #region  基本方法

        //增加一条数据
        public bool Add(PointCardInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // A taken name returns false with a message before any ID is generated or anything
                // is written.
                if (ExistsByName(entity.PointCard_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.PointCard_Name + "]的计次消费卡！";
                    return false;
                }

                int maxVal = 0;
                // The new card ID is taken from DBUtils.GetMaxValue over PointCard_ID in the
                // prefixed PointCards table. This read happens before, and outside, the
                // transaction below.
                maxVal = DataAccess.DBUtils.GetMaxValue(Config.DBConfig.Tb_Prefix + "PointCards", "PointCard_ID", true);

                string pointCardID = maxVal.ToString();
                // A returned value of 1 is replaced with 10001. Any other value, e.g. 10005, is
                // used as the ID unchanged.
                if (pointCardID == "1")
                    pointCardID = "10001";

                using (TransactionWrapper scope = new TransactionWrapper())
                {
                    try
                    {
                        // BeginTrans has to run before scope.Transaction is handed to the
                        // data-access calls below.
                        scope.BeginTrans();

                        // The generated ID is written onto the caller's entity, and below onto
                        // every charge item, so the card row and its item rows share one
                        // PointCard_ID. The caller's objects are changed as a side effect.
                        entity.PointCard_ID = pointCardID;

                        bool isCardInserted = pointCardObj.Insert(entity, scope.Transaction);
                        bool result = true;


                        // Item insert results are not checked; only the card insert result decides
                        // whether Complete is called. An exception from an item insert leads to
                        // Rollback. A null ChargeItems list makes the foreach throw, which also
                        // rolls back.
                        foreach (PointCardChargeItemInfo item in entity.ChargeItems)
                        {
                            item.PointCard_ID = pointCardID;
                            chargeItemObj.Insert(item, scope.Transaction);
                        }

                        if (isCardInserted && result)
                        {
                            scope.Complete();
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        scope.Rollback();
                        throw;
                    }
                    finally
                    {
                        scope.Dispose();
                    }
                }

                // Reached when the card insert reported false, so Complete was not called before
                // the scope was disposed.
                return false;
            }
            catch (Exception ex)
            {
                // Exceptions rethrown from the inner block after Rollback also land here. Callers
                // get one new Exception carrying only the prefixed message.
                throw new Exception("Core.PointCard.PointCard.Add(...):" + ex.Message);
            }
        }


        //删除一条数据
        public bool Delete(string pointCard_ID, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                //是否已经销售出去

                PRINENOR.Modules.Membershop.Core.Business.MemberPointCard handler = new PRINENOR.Modules.Membershop.Core.Business.MemberPointCard();
                // The ID is embedded in a SQL string literal with each single quote doubled; for
                // example, A'1 becomes 'A''1'. Any returned row means the card has sale records,
                // and deletion is refused before any write.
                DataTable dtbSaled = handler.GetDataList("PointCard_ID='" + pointCard_ID.ToString().Replace("'", "''") + "'", "RID ASC");
                if (dtbSaled != null && dtbSaled.Rows.Count > 0)
                {
                    errorMsg = "该卡已经存在销售记录，不允许删除！";
                    return false;
                }

                using (TransactionWrapper scope = new TransactionWrapper())
                {
                    try
                    {
                        scope.BeginTrans();

                        // The card row and all its item rows, matched by PointCard_ID, are deleted
                        // under the same transaction.
                        bool isCardDeleted = pointCardObj.Delete(pointCard_ID, scope.Transaction);
                        chargeItemObj.DeleteByMasterID(pointCard_ID, scope.Transaction);

                        // A card with no charge items makes DeleteByMasterID report false; the
                        // card is still deleted.
                        if (isCardDeleted)
                        {
                            scope.Complete();
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        scope.Rollback();
                        throw;
                    }
                    finally
                    {
                        scope.Dispose();
                    }
                }

                // Reached when the card delete reported false, so Complete was not called.
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception("Core.PointCard.PointCard.Delete(...):" + ex.Message);
            }
        }

        //更新一条数据
        public bool Update(PointCardInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // The != operator on strings compares ordinally, so only an exactly unchanged name
                // skips the uniqueness lookup.
                if ((entity.PointCard_Name != oldName) && ExistsByName(entity.PointCard_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.PointCard_Name + "]的计次消费卡！";
                    return false;
                }

                //是否已经销售出去
                PRINENOR.Modules.Membershop.Core.Business.MemberPointCard handler = new PRINENOR.Modules.Membershop.Core.Business.MemberPointCard();
                // The sale-record check uses entity.PointCard_ID, so the entity must carry the
                // stored card ID. A null ID throws here, and the outer catch wraps it.
                DataTable dtbSaled = handler.GetDataList("PointCard_ID='" + entity.PointCard_ID.ToString().Replace("'", "''") + "'", "RID ASC");
                if (dtbSaled != null && dtbSaled.Rows.Count > 0)
                {
                    errorMsg = "该卡已经存在销售记录，不允许修改！";
                    return false;
                }

                using (TransactionWrapper scope = new TransactionWrapper())
                {
                    try
                    {
                        scope.BeginTrans();

                        // Items are replaced wholesale: every stored item of the card is deleted,
                        // then each item in the entity is inserted again under the card's ID.
                        bool isCardUpdated = pointCardObj.Update(entity, scope.Transaction);
                        // 销售项目，先全部删除，之后再重新插入
                        bool areItemsDeleted = chargeItemObj.DeleteByMasterID(entity.PointCard_ID, scope.Transaction);
                        // isItemInserted starts false, so an entity with an empty ChargeItems list fails
                        // the update and the transaction is not completed.
                        bool isItemInserted = false;
                        // The loop stops at the first insert that reports false. isItemInserted
                        // then holds that false; otherwise it holds the last insert's result.
                        foreach (PointCardChargeItemInfo item in entity.ChargeItems)
                        {
                            item.PointCard_ID = entity.PointCard_ID;
                            isItemInserted = chargeItemObj.Insert(item, scope.Transaction);

                            if (!isItemInserted)
                                break;
                        }

                        // All three results must be true for Complete to run. Example: the card is
                        // updated, the old items are deleted, and of two new items the second
                        // reports false; isItemInserted is false, so Complete is skipped and the
                        // method returns false. By the note in Delete, a card with no stored items
                        // also makes areItemsDeleted false.
                        if (isCardUpdated && areItemsDeleted && isItemInserted)
                        {
                            scope.Complete();
                            return true;
                        }

                    }
                    catch (Exception ex)
                    {
                        scope.Rollback();
                        throw;
                    }
                    finally
                    {
                        scope.Dispose();
                    }
                }

                // Reached when the card update, the item delete or an item insert reported false.
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception("Core.PointCard.PointCard.Update(...):" + ex.Message);
            }
        }

        //更改状态
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // key and value go straight to the data layer; status changes use no transaction
                // and no sale-record check.
                return pointCardObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.PointCard.PointCard.UpdateStatus(...):" + ex.Message);
            }
        }

        //是否存在该记录
        public bool ExistsByName(string pointCard_Name)
        {
            try
            {
                // Used by Add and Update for the name-uniqueness rule; matching is decided by the
                // data layer.
                return pointCardObj.ExistsByName(pointCard_Name);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.PointCard.PointCard.ExistsByName(...):" + ex.Message);
            }
        }

        //根据ID获取实体信息
        public PointCardInfo GetEntity(string pointCard_ID, bool loadChageItems)
        {
            try
            {
                // The card row is read first. Items are loaded only when an entity with a
                // non-empty PointCard_ID comes back; otherwise the item table is not queried and
                // the entity is returned as the data layer gave it.
                PointCardInfo entity = pointCardObj.GetEntity(pointCard_ID);

                if (entity != null && !string.IsNullOrEmpty(entity.PointCard_ID))
                {
                    // Items are filtered by the pointCard_ID argument, with single quotes doubled,
                    // and returned in ascending RID order.
                    DataTable dtb = chargeItemObj.GetDataList("PointCard_ID='" + pointCard_ID.ToString().Replace("'", "''") + "'", "RID ASC");
                    // With no item rows, ChargeItems is left as the card read set it.
                    if (dtb != null && dtb.Rows.Count > 0)
                    {
                        List<PointCardChargeItemInfo> chargeItems = new List<PointCardChargeItemInfo>();

                        PointCardChargeItemInfo item = null;
                        for (int i = 0; i < dtb.Rows.Count; i++)
                        {
                            item = new PointCardChargeItemInfo();

                            DataRow row = dtb.Rows[i];

                            // Each listed column must exist in the item table, or the DataRow
                            // indexer throws ArgumentException. A DBNull value leaves that field
                            // unset.
                            if (row["RID"] != DBNull.Value)
                                item.RID = Convert.ToInt32(row["RID"]);

                            if (row["PointCard_ID"] != DBNull.Value)
                                item.PointCard_ID = row["PointCard_ID"].ToString();

                            if (row["Item_Type"] != DBNull.Value)
                                item.Item_Type = row["Item_Type"].ToString();

                            if (row["Item_Code"] != DBNull.Value)
                                item.Item_Code = row["Item_Code"].ToString();

                            if (row["Item_Name"] != DBNull.Value)
                                item.Item_Name = row["Item_Name"].ToString();

                            if (row["Unit"] != DBNull.Value)
                                item.Unit = row["Unit"].ToString();

                            // Price, Discounted_Price and Quantity go through Convert.ToDecimal. A
                            // value that cannot convert throws, which aborts the whole GetEntity
                            // call.
                            if (row["Price"] != DBNull.Value)
                                item.Price = Convert.ToDecimal(row["Price"]);

                            if (row["Discounted_Price"] != DBNull.Value)
                                item.Discounted_Price = Convert.ToDecimal(row["Discounted_Price"]);

                            if (row["Quantity"] != DBNull.Value)
                                item.Quantity = Convert.ToDecimal(row["Quantity"]);

                            chargeItems.Add(item);
                        }

                        // The list replaces ChargeItems only when at least one item row was found.
                        entity.ChargeItems = chargeItems;
                    }
                }

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception("Core.PointCard.PointCard.GetEntity(...):" + ex.Message);
            }
        }

        //获取消费卡列表
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {        
            try
            {
                // Returns card rows only; the filter and ordering are passed through unchanged.
                return pointCardObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.PointCard.PointCard.GetDataList(...):" + ex.Message);
            }
        }

        //获取消费卡列表
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging is done entirely by the data layer.
                return pointCardObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.PointCard.PointCard.GetDataList(...):" + ex.Message);
            }
        }

        //获取消费卡总记录数
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return pointCardObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.PointCard.PointCard.GetDataListCnt(...):" + ex.Message);
            }
        }

        //获取消费卡泛型列表
        public List<PointCardInfo> GetList(string sqlCondition, string orderBy)
        {                     
            try
            {
                DataTable dtb = pointCardObj.GetDataList(sqlCondition, orderBy);
                // Rows map to PointCardInfo without charge items; GetEntity is the call that loads
                // a card's items.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.PointCard.PointCard.GetList(...):" + ex.Message);
            }
        }

        //获取消费卡泛型列表(带分页)
        public List<PointCardInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = pointCardObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.PointCard.PointCard.GetList(...):" + ex.Message);
            }
        }

        #region  辅助方法
        //创建实体列表
        private List<PointCardInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table gives an empty list. A null table throws at dtb.Rows, and the calling
            // GetList wraps that exception.
            List<PointCardInfo> estList = new List<PointCardInfo>();

            PointCardInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new PointCardInfo();

                DataRow row = dtb.Rows[i];

                // Every column read below must exist in the table, or the indexer throws
                // ArgumentException. A DBNull value leaves the property unset.
                if (row["PointCard_ID"] != DBNull.Value)
                    entity.PointCard_ID = row["PointCard_ID"].ToString();

                if (row["PointCard_Type"] != DBNull.Value)
                    entity.PointCard_Type = row["PointCard_Type"].ToString();

                if (row["PointCard_Name"] != DBNull.Value)
                    entity.PointCard_Name = row["PointCard_Name"].ToString();

                if (row["PointCard_Price"] != DBNull.Value)
                    entity.PointCard_Price = Convert.ToDecimal(row["PointCard_Price"]);

                if (row["PointCard_SrvCount"] != DBNull.Value)
                    entity.PointCard_SrvCount = Convert.ToInt32(row["PointCard_SrvCount"]);

                if (row["PointCard_ValidTerm_Number"] != DBNull.Value)
                    entity.PointCard_ValidTerm_Number = Convert.ToInt32(row["PointCard_ValidTerm_Number"]);

                if (row["PointCard_ValidTerm_Unit"] != DBNull.Value)
                    entity.PointCard_ValidTerm_Unit = row["PointCard_ValidTerm_Unit"].ToString();

                if (row["Remark"] != DBNull.Value)
                    entity.Remark = row["Remark"].ToString();

                // Create_Date goes through Convert.ToDateTime, so a value that cannot convert
                // throws and aborts the list.
                if (row["Create_Date"] != DBNull.Value)
                    entity.Create_Date = Convert.ToDateTime(row["Create_Date"]);

                if (row["Operator_Code"] != DBNull.Value)
                    entity.Operator_Code = row["Operator_Code"].ToString();


                if (row["Operator_Name"] != DBNull.Value)
                    entity.Operator_Name = row["Operator_Name"].ToString();


                if (row["Shop_Name"] != DBNull.Value)
                    entity.Shop_Name = row["Shop_Name"].ToString();


                if (row["Shop_Code"] != DBNull.Value)
                    entity.Shop_Code = row["Shop_Code"].ToString();


                if (row["Status"] != DBNull.Value)
                    entity.Status = row["Status"].ToString();


                estList.Add(entity);
            }

            return estList;
        }
        #endregion

        #endregion
    }
}
