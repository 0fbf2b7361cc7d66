/*
 * Business layer for charge groups, each a master record with a list of item rows, stored through
 * two data-access objects. Add, Update and Delete change the master and its items inside one
 * TransactionWrapper, so a failure in any step rolls back both and is rethrown. Reads return
 * either DataTables passed straight from the data layer or ChargeGroupInfo entities mapped column
 * by column, and GetEntity also fills Items. Every public method catches exceptions and throws a
 * new Exception whose message starts with CODE_PATH and the method name. Callers therefore see
 * where the error happened, but only as message text.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PRINENOR.Modules.ObneVel.Core.Business.Consume
{
    public class ChargeGroup
    {
        /// <summary>
        /// Prefix for exception messages. For example, a failing Add throws
        /// "Core.ChargeGroup.ChargeGroup.Add(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.ChargeGroup.";
        /// <summary>
        /// chargeGroupObj handles master rows and chargeGroupItemObj handles item rows. Both are
        /// created once in the constructor and reused by every method of the instance.
        /// </summary>
        private DataAccess.Consume.ChargeGroup chargeGroupObj;
        private DataAccess.Consume.ChargeGroupItem chargeGroupItemObj;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ChargeGroup()
        {
            chargeGroupObj = new DataAccess.Consume.ChargeGroup();
            chargeGroupItemObj = new DataAccess.Consume.ChargeGroupItem();
        }

        #region Add

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Add(Model.Consume.ChargeGroupInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg is set only for a duplicate name, which returns false. Every other failure
            // throws, so callers must handle both outcomes.
            errorMsg = null;

            try
            {
                // Group_Name is checked for uniqueness within entity.Shop_Code before the
                // transaction opens, so the same name may exist in another shop.
                if (ExistsByName(entity.Group_Name, entity.Shop_Code))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Group_Name + "]的组套！";
                    return false;
                }

                // The sort index comes from DBUtils.GetMaxValue over Sort_Index of the prefixed
                // Charge_Group_Master table. It replaces any Sort_Index the caller set.
                int sortIndex = DataAccess.DBUtils.GetMaxValue(Config.DBConfig.Tb_Prefix + "Charge_Group_Master", "Sort_Index", true);

                //排序号
                entity.Sort_Index = sortIndex;

                #region 事务

                using (TransactionWrapper tran = new TransactionWrapper())
                {
                    try
                    {
                        //-----打开事务
                        tran.BeginTrans();
                        // Insert reports the new master id through RID, and each item gets it as
                        // MasterID before its own insert; that is why the master row must be
                        // written first.
                        int RID = 0;

                        //新增项目组套主记录
                        if (!chargeGroupObj.Insert(entity, tran.Transaction, out RID))
                        {
                            throw new Exception("添加项目组套主记录失败！");
                        }

                        //新增项目组套明细记录
                        foreach (Model.Consume.ChargeGroupItemInfo chargeGroupItem in entity.Items)
                        {
                            chargeGroupItem.MasterID = RID;

                            if (!chargeGroupItemObj.Insert(chargeGroupItem, tran.Transaction))
                            {
                                throw new Exception("添加项目组套明细记录失败！");
                            }
                        }

                        //-----提交事务
                        tran.Complete();

                        // Returning from inside the try still runs the finally block and the using
                        // statement's dispose after Complete.
                        return true;
                    }
                    catch (Exception)
                    {
                        //-----回滚事务
                        tran.Rollback();
                        // throw; hands the original exception to the outer catch, which then
                        // replaces it with a wrapped one.
                        throw;
                    }
                    finally
                    {
                        //-----释放事务
                        tran.Dispose();
                    }
                }

                #endregion

            }
            catch (Exception ex)
            {
                // For example, a failed item insert reaches the caller as
                // "Core.ChargeGroup.ChargeGroup.Add(...):添加项目组套明细记录失败！". A failure inside
                // ExistsByName carries both prefixes, Add's first.
                throw new Exception(CODE_PATH + "ChargeGroup.Add(...):" + ex.Message);
            }
        }

        #endregion

        #region Delete

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="rID"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Delete(int rID, params object[] args)
        {
            try
            {
                #region 事务

                // The master row is deleted before its items, in the same transaction. A false
                // from either call throws and undoes both, so Delete either returns true or
                // throws.
                using (TransactionWrapper tran = new TransactionWrapper())
                {
                    try
                    {
                        //-----打开事务
                        tran.BeginTrans();

                        //删除项目组套主记录
                        if (!chargeGroupObj.Delete(rID, tran.Transaction))
                        {
                            throw new Exception("删除项目组套主记录失败！");
                        }

                        //删除项目组套明细记录
                        if (!chargeGroupItemObj.DeleteByMasterID(rID, tran.Transaction))
                        {
                            throw new Exception("删除项目组套明细记录失败！");
                        }

                        //-----提交事务
                        tran.Complete();

                        return true;
                    }
                    catch (Exception)
                    {
                        //-----回滚事务
                        tran.Rollback();
                        throw;
                    }
                    finally
                    {
                        //-----释放事务
                        tran.Dispose();
                    }
                }

                #endregion

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroup.Delete(...):" + ex.Message);
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="oldName"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Update(Model.Consume.ChargeGroupInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // The name is checked only when it changed, so saving a group under its own name
                // does not collide with itself. For example, oldName "A" and Group_Name "A" skips
                // the query, while "B" runs it for entity.Shop_Code.
                if (entity.Group_Name != oldName && ExistsByName(entity.Group_Name, entity.Shop_Code))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Group_Name + "]的组套！";
                    return false;
                }

                #region 事务

                // Items are replaced, not merged: all rows for entity.RID are deleted and
                // entity.Items inserted again, so an empty Items list leaves the group with no
                // items.
                using (TransactionWrapper tran = new TransactionWrapper())
                {
                    try
                    {
                        //-----打开事务
                        tran.BeginTrans();

                        //修改项目组套主记录
                        if (!chargeGroupObj.Update(entity, tran.Transaction))
                        {
                            throw new Exception("更新项目组套主记录失败！");
                        }

                        //删除项目组套明细记录
                        if (!chargeGroupItemObj.DeleteByMasterID(entity.RID, tran.Transaction))
                        {
                            throw new Exception("删除项目组套明细记录失败！");
                        }

                        //新增项目组套明细记录
                        foreach (Model.Consume.ChargeGroupItemInfo chargeGroupItem in entity.Items)
                        {
                            // Unlike Add, MasterID is not assigned here, so each item must already
                            // carry entity.RID as its MasterID when Update is called.
                            if (!chargeGroupItemObj.Insert(chargeGroupItem, tran.Transaction))
                            {
                                throw new Exception("添加项目组套明细记录失败！");
                            }
                        }

                        //-----提交事务
                        tran.Complete();

                        return true;
                    }
                    catch (Exception)
                    {
                        //-----回滚事务
                        tran.Rollback();
                        throw;
                    }
                    finally
                    {
                        //-----释放事务
                        tran.Dispose();
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroup.Update(...):" + ex.Message);
            }
        }

        #endregion

        #region UpdateSortIndex

        /// <summary>
        /// 更新排序号
        /// </summary>
        /// <param name="RID"></param>
        /// <param name="sortIndex"></param>
        /// <returns></returns>
        public bool UpdateSortIndex(int RID, int sortIndex)
        {
            try
            {
                // Passes straight to the data layer; only a thrown exception's message is changed.
                return chargeGroupObj.UpdateSortIndex(RID, sortIndex);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroup.UpdateSortIndex(...):" + ex.Message);
            }
        } 

        #endregion

        #region Exists

        /// <summary>
        /// 根据ID判断记录是否已存在
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                return chargeGroupObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroup.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据名称判断记录是否已存在
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public bool ExistsByName(string groupName, string shopCode)
        {
            try
            {
                // Also called by Add and Update, where any exception is wrapped once here and
                // again by the caller's outer catch.
                return chargeGroupObj.ExistsByName(groupName, shopCode);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroup.ExistsByName(...):" + ex.Message);
            }
        } 

        #endregion

        #region GetEntity

        /// <summary>
        /// 根据ID获取实体
        /// </summary>
        /// <param name="rID"></param>
        /// <param name="loadItems"></param>
        /// <returns></returns>
        public Model.Consume.ChargeGroupInfo GetEntity(int rID, bool loadItems)
        {
            try
            {
                // Items are loaded only when a master row with a non-zero RID was found. Otherwise
                // the entity is returned as the data layer gave it, possibly null, and Items is
                // left untouched.
                Model.Consume.ChargeGroupInfo entity = chargeGroupObj.GetEntity(rID);
                if (entity != null && entity.RID != 0)
                {
                    List<Model.Consume.ChargeGroupItemInfo> chargeGroupItem
                        = new List<Model.Consume.ChargeGroupItemInfo>();

                    Model.Consume.ChargeGroupItemInfo chargeGroupItemInfo = null;

                    // The filter is built from the integer id, and item rows come back in
                    // ascending RID order.
                    string sqlCondition = "MasterID=" + rID.ToString();
                    System.Data.DataTable dtb
                        = chargeGroupItemObj.GetDataList(sqlCondition, "RID ASC");

                    for (int i = 0; i < dtb.Rows.Count; i++)
                    {
                        chargeGroupItemInfo = new Model.Consume.ChargeGroupItemInfo();
                        DataRow row = dtb.Rows[i];

                        // Each column is copied only when it is not DBNull, so a null column
                        // leaves the property as a new ChargeGroupItemInfo has it.
                        if (row["RID"] != DBNull.Value)
                        {
                            chargeGroupItemInfo.RID = Convert.ToInt32(row["RID"]);
                        }
                        if (row["MasterID"] != DBNull.Value)
                        {
                            chargeGroupItemInfo.MasterID = Convert.ToInt32(row["MasterID"]);
                        }
                        if (row["Item_Type"] != DBNull.Value)
                        {
                            chargeGroupItemInfo.Item_Type = row["Item_Type"].ToString();
                        }
                        if (row["Item_Code"] != DBNull.Value)
                        {
                            chargeGroupItemInfo.Item_Code = row["Item_Code"].ToString();
                        }
                        if (row["Item_Name"] != DBNull.Value)
                        {
                            chargeGroupItemInfo.Item_Name = row["Item_Name"].ToString();
                        }
                        if (row["Unit"] != DBNull.Value)
                        {
                            chargeGroupItemInfo.Unit = row["Unit"].ToString();
                        }
                        if (row["Price"] != DBNull.Value)
                        {
                            chargeGroupItemInfo.Price = Convert.ToDecimal(row["Price"]);
                        }
                        if (row["Quantity"] != DBNull.Value)
                        {
                            chargeGroupItemInfo.Quantity = Convert.ToDecimal(row["Quantity"]);
                        }
                        chargeGroupItem.Add(chargeGroupItemInfo);
                    }
                    // Items is replaced by a new list, which is empty when the master has no item
                    // rows.
                    entity.Items = chargeGroupItem;
                }
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroup.GetEntity(...):" + ex.Message);
            }
        } 

        #endregion

        #region GetDataList

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The filter and order strings reach the data layer unchanged, exactly as the
                // caller built them.
                return chargeGroupObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroup.GetDataList(...):" + ex.Message);
            }
        }   

        /// <summary>
        /// 获取数据列表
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
                // Paging arguments are passed through unchanged, so page numbering follows the
                // data layer's rules.
                return chargeGroupObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroup.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return chargeGroupObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroup.GetDataListCnt(...):" + ex.Message);
            }
        }

        #endregion


        #region GetList

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns></returns>
        public List<Model.Consume.ChargeGroupInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Only master columns are mapped, so unlike GetEntity the returned entities have
                // no items loaded here.
                DataTable dtb = chargeGroupObj.GetDataList(sqlCondition, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroup.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<Model.Consume.ChargeGroupInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = chargeGroupObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroup.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable中的数据转换成实体列表
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<Model.Consume.ChargeGroupInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<Model.Consume.ChargeGroupInfo> list = new List<Model.Consume.ChargeGroupInfo>();
            Model.Consume.ChargeGroupInfo chargeGroup = null;

            // An empty table yields an empty list, never null, and DBNull columns are skipped as
            // in GetEntity.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                chargeGroup = new Model.Consume.ChargeGroupInfo();
                DataRow row = dtb.Rows[i];

                if (row["RID"] != DBNull.Value)
                {
                    chargeGroup.RID = Convert.ToInt32(row["RID"]);
                }
                if (row["Group_Name"] != DBNull.Value)
                {
                    chargeGroup.Group_Name = row["Group_Name"].ToString();
                }
                if (row["Input_Code"] != DBNull.Value)
                {
                    chargeGroup.Input_Code = row["Input_Code"].ToString();
                }
                if (row["Costs"] != DBNull.Value)
                {
                    chargeGroup.Costs = Convert.ToDecimal(row["Costs"]);
                }
                if (row["Create_Date"] != DBNull.Value)
                {
                    chargeGroup.Create_Date = Convert.ToDateTime(row["Create_Date"]);
                }
                if (row["Operator_Code"] != DBNull.Value)
                {
                    chargeGroup.Operator_Code = row["Operator_Code"].ToString();
                }
                if (row["Operator_Name"] != DBNull.Value)
                {
                    chargeGroup.Operator_Name = row["Operator_Name"].ToString();
                }
                if (row["Remark"] != DBNull.Value)
                {
                    chargeGroup.Remark = row["Remark"].ToString();
                }
                if (row["Sort_Index"] != DBNull.Value)
                {
                    chargeGroup.Sort_Index = Convert.ToInt32(row["Sort_Index"]);
                }
                if (row["Status"] != DBNull.Value)
                {
                    chargeGroup.Status = row["Status"].ToString();
                }
                if (row["Shop_Code"] != DBNull.Value)
                {
                    chargeGroup.Shop_Code = row["Shop_Code"].ToString();
                }
                
                list.Add(chargeGroup);
            }

            return list;
        }

        #endregion


        #region ChargeGroupItem------------------

        /// <summary>
        /// 根据组套ID查询组套明细
        /// </summary>
        /// <param name="RID"></param>
        /// <returns></returns>
        public DataTable GetGroupItemDataListWithPrice(int RID)
        {
            try
            {
                // Uses the same MasterID filter as GetEntity, but the ordering names the column
                // through the gi alias. A failure is labelled GetGroupItemDataList in the message,
                // not with this method's full name.
                string sqlCondition = "MasterID=" + RID.ToString();
                return chargeGroupItemObj.GetDataListWithPrice(sqlCondition, "gi.RID ASC");
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeGroup.GetGroupItemDataList(...):" + ex.Message);
            }
        }
        #endregion
    }
}
