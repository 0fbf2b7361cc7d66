/*
 * Manages charge groups, each made of a master row plus item rows, through two data-access objects
 * created in the constructor. Add, Update and Delete check names where needed, then change the
 * master and its items inside one TransactionWrapper. Any false result from the data layer is
 * turned into an exception, so the catch rolls back every step together. GetEntity reads the
 * master and rebuilds its Items from the item table by MasterID. The remaining methods forward to
 * the master data-access object, and every catch rethrows a plain Exception made of CODE_PATH, a
 * method label and the caught message.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PRINENOR.Modules.Membershop.Core.Business.Consume
{
    /// <summary>
    /// 项目组套 业务类 (written from the callers in 023, as ObneVel's ChargeGroup does it; the
    /// error message is passed by ref as the pages pass it)
    /// </summary>
    public class ChargeGroup
    {
        /// <summary>
        /// Joined with the labels in the catch blocks it yields text such as
        /// "Core.ChargeGroup.ChargeGroup.Add(...):" in front of the caught message.
        /// </summary>
        private const string CODE_PATH = "Core.ChargeGroup.";
        /// <summary>
        /// Master-row access, used by every public method.
        /// </summary>
        private DataAccess.Consume.ChargeGroup chargeGroupObj;
        /// <summary>
        /// Item-row access, used only by Add, Update, Delete and GetEntity.
        /// </summary>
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
        public bool Add(Models.Consume.ChargeGroupInfo entity, ref string errorMsg, params object[] args)
        {
            // errorMsg is passed by ref but cleared at once, so whatever the caller put in it is
            // lost; it is set again only when a duplicate name is found.
            errorMsg = null;

            try
            {
                // The check passes Shop_Code along with the name, so the scope of uniqueness is
                // decided by chargeGroupObj.ExistsByName.
                if (ExistsByName(entity.Group_Name, entity.Shop_Code))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Group_Name + "]的组套！";
                    return false;
                }

                // The sort index is read before the transaction opens, so the read is not part of
                // it, and it overwrites any Sort_Index the caller set.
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
                        // RID holds the new master key only after Insert succeeds; the items below
                        // depend on it.
                        int RID = 0;

                        //新增项目组套主记录
                        if (!chargeGroupObj.Insert(entity, tran.Transaction, out RID))
                        {
                            // Turning a false return into an exception sends control to the catch,
                            // which rolls back before anything is committed.
                            throw new Exception("添加项目组套主记录失败！");
                        }

                        //新增项目组套明细记录
                        foreach (Models.Consume.ChargeGroupItemInfo chargeGroupItem in entity.Items)
                        {
                            // Each item is linked to the new master here, overwriting any MasterID
                            // it carried. An empty Items list gives a group with no items; a null
                            // list throws in the foreach and rolls back the master insert.
                            chargeGroupItem.MasterID = RID;

                            if (!chargeGroupItemObj.Insert(chargeGroupItem, tran.Transaction))
                            {
                                throw new Exception("添加项目组套明细记录失败！");
                            }
                        }

                        //-----提交事务
                        tran.Complete();

                        // True is returned only after Complete; an exception from Complete also
                        // lands in the catch and rolls back.
                        return true;
                    }
                    catch (Exception)
                    {
                        //-----回滚事务
                        tran.Rollback();
                        // Rethrowing after the rollback hands the error to the outer catch, which
                        // wraps it. Add therefore returns false only for a duplicate name and
                        // otherwise returns true or throws.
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
            // Delete has no errorMsg, so every refusal reaches the caller as an exception.
            try
            {
                #region 事务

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
        public bool Update(Models.Consume.ChargeGroupInfo entity, string oldName, ref string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // The && short-circuits, so ExistsByName runs only when the name changed; the
                // comparison is ordinal and case-sensitive.
                if (entity.Group_Name != oldName && ExistsByName(entity.Group_Name, entity.Shop_Code))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Group_Name + "]的组套！";
                    return false;
                }

                #region 事务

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
                        foreach (Models.Consume.ChargeGroupItemInfo chargeGroupItem in entity.Items)
                        {
                            // Items are inserted as given, with no MasterID assigned in this
                            // method. GetEntity finds items only where MasterID equals the group's
                            // RID, so callers must set that value on each item.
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
                // RID and sortIndex are forwarded unchanged; no range check is made here.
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
                // Add and Update call this method, so a failure here reaches their callers wrapped
                // twice, once with each method label.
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
        public Models.Consume.ChargeGroupInfo GetEntity(int rID, bool loadItems)
        {
            try
            {
                Models.Consume.ChargeGroupInfo entity = chargeGroupObj.GetEntity(rID);
                // A null entity, or one whose RID is 0, is returned as it is, without items being
                // loaded.
                if (entity != null && entity.RID != 0)
                {
                    List<Models.Consume.ChargeGroupItemInfo> chargeGroupItem
                        = new List<Models.Consume.ChargeGroupItemInfo>();

                    Models.Consume.ChargeGroupItemInfo chargeGroupItemInfo = null;

                    // rID is an int, so the condition is plain digits; for example rID 12 gives
                    // "MasterID=12", and rows come back ordered by RID ascending.
                    string sqlCondition = "MasterID=" + rID.ToString();
                    System.Data.DataTable dtb
                        = chargeGroupItemObj.GetDataList(sqlCondition, "RID ASC");

                    // Each row becomes one item. A DBNull column leaves that property at its
                    // default, and a missing column makes the DataRow indexer throw, which is then
                    // wrapped by the catch.
                    for (int i = 0; i < dtb.Rows.Count; i++)
                    {
                        chargeGroupItemInfo = new Models.Consume.ChargeGroupItemInfo();
                        DataRow row = dtb.Rows[i];

                        if (row["RID"] != DBNull.Value)
                        {
                            // Convert.ToInt32 and Convert.ToDecimal throw when a stored value
                            // cannot be converted, and that exception is wrapped like any other.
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
                    // Whenever the master is found, Items is replaced with a fresh list, which is
                    // empty when no item rows match.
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
                // This and the methods below query the master data-access object only and return
                // no item rows.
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
                // Paging arguments are forwarded as given; how currPage and pageSize are read is
                // decided by chargeGroupObj.GetDataList.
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
    }
}
