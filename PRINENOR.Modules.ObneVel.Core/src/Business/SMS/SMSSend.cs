/*
 * Business layer for SMS send records: each public method hands work to a DataAccess object and
 * rethrows any exception as a new Exception whose message is the method path plus the original
 * message. Master records go through sMSSendObj and their item rows through sMSSendItemObj. Both
 * are created once in the constructor and reused by every call on the instance. The Add overload
 * without a masterID out parameter writes the master row and all its items inside one
 * TransactionWrapper. It takes the generated master ID from the first insert and stamps it on each
 * item. Query methods either return the raw DataTable or map it to SMSSendInfo lists through
 * ConvertDataTableToEntityList.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PRINENOR.Modules.ObneVel.Core.Business.SMS
{
    /// <summary>
    /// 短信发送类
    /// </summary>
    public class SMSSend
    {
        #region 常量
        /// <summary>
        /// 代码路径
        /// </summary>
        private const string CODE_PATH = "Core.SMSSend.";
        /// <summary>
        /// 短信发送数据对象
        /// </summary>
        private DataAccess.SMS.SMSSend sMSSendObj = null;
        /// <summary>
        /// 短信发送子记录数据对象
        /// </summary>
        private DataAccess.SMS.SMSSendItem sMSSendItemObj = null;
        #endregion
        #region 构造函数
        public SMSSend()
        {
            // Both data objects are built here and kept for the life of the instance, so every
            // method, including the transactional Add, uses the same two objects.
            sMSSendObj = new DataAccess.SMS.SMSSend();
            sMSSendItemObj = new DataAccess.SMS.SMSSendItem();
        }
        #endregion
        #region 方法
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="masterID">新增主记录的ID</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">参数列表</param>
        /// <returns>成功返回True,失败返回False或抛出异常信息</returns>
        public bool Add(Model.SMS.SMSSendInfo entity, out int masterID,out string errorMsg, params object[] args)
        {
            // The out values are cleared first because C# requires them to be assigned on every
            // path, and errorMsg stays null on every return. masterID then receives whatever ID
            // Insert reports.
            masterID = 0; errorMsg = null;
            try
            {
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    //事务开始
                    try
                    {
                        // Only the master row is inserted here and the entity's SendItems are not
                        // written. Item rows must be added separately, for example through AddItem
                        // with MasterID set to the returned masterID.
                        tw.BeginTrans();
                        bool isSuccess = sMSSendObj.Insert(entity,tw.Transaction,out masterID);
                        if (isSuccess)
                        {
                            // Complete is reached only when Insert reports success; a false result
                            // skips it and falls through to the return false below.
                            tw.Complete();
                            return true;
                        }
                    }
                    catch
                    {
                        // Any exception from BeginTrans or Insert is rolled back and rethrown,
                        // then the outer catch wraps it. The wrapper keeps only the message text,
                        // not the original exception or its stack trace.
                        tw.Rollback();
                        throw;
                    }
                    finally
                    {
                        tw.Dispose();
                    } 
                }
                // Reached when Insert returned false without throwing, so Complete was not called
                // on this path.
                return false;
            }
            catch (Exception ex)
            {
                // Example: an insert failing with the message "timeout" reaches the caller as
                // "Core.SMSSend.SMSSend.Add(...):timeout".
                throw new Exception("Core.SMSSend.SMSSend.Add(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">参数列表</param>
        /// <returns>成功返回True,失败返回False或抛出异常信息</returns>
        public bool Add(Model.SMS.SMSSendInfo entity, out string errorMsg, params object[] args)
        {
            // Writes the master record and all its item rows as one unit. The master insert must
            // come first because its generated ID is the key stamped on every item.
            errorMsg = null;
            try
            {
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    //事务开始
                    try
                    {
                        tw.BeginTrans();
                        //插入短信群发记录
                        int masterID = 0;
                        bool isDelOK = sMSSendObj.Insert(entity, tw.Transaction, out masterID);
                        bool isInsertOK = true;
                        // A zero ID means the master insert produced no key. Throwing here sends
                        // control to the catch below, which rolls back before any item is written,
                        // and the caller sees "Core.SMSSend.SMSSend.Add(...):" followed by this
                        // message.
                        if (masterID == 0)
                        {
                            throw new Exception("插入主记录失败！");
                        }
                        //插入子表数据
                        foreach (Model.SMS.SMSSendItemInfo item in entity.SendItems)
                        {
                            // MasterID is overwritten in place on the caller's own item objects,
                            // so the entity's items carry the new ID after the call.
                            item.MasterID = masterID;
                            // The && short-circuits: once one item insert returns false, Insert is
                            // not called for the remaining items. Example: with three items where
                            // the second returns false, the third is never inserted, isInsertOK
                            // stays false and the method returns false without Complete. An empty
                            // SendItems leaves isInsertOK true, so success then rests on the
                            // master insert alone. A null SendItems throws in the foreach and is
                            // rolled back.
                            isInsertOK = isInsertOK && sMSSendItemObj.Insert(item, tw.Transaction);
                        }
                        // isDelOK holds the master insert's result. Both it and every item insert
                        // must succeed before Complete is called.
                        if (isDelOK && isInsertOK)
                        {
                            tw.Complete();
                            return true;
                        }
                    }
                    catch
                    {
                        tw.Rollback();
                        throw;
                    }
                    finally
                    {
                        tw.Dispose();
                    } 
                }
                // Reached when the master insert or an item insert returned false without
                // throwing.
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSend.SMSSend.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="rID">记录ID</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">其他参数</param>
        /// <returns>成功返回True,失败返回False或抛出异常信息</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            // Only sMSSendObj.Delete is called, so sMSSendItemObj is not touched and no
            // transaction is opened. errorMsg is always null, so failure shows only as a false
            // return or an exception.
            errorMsg = null;
            try
            {
                return sMSSendObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSend.SMSSend.Delete(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="oldName">旧的名称</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">参数列表</param>
        /// <returns>成功返回True,失败返回False或抛出异常信息</returns>
        public bool Update(Model.SMS.SMSSendInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Uniqueness is checked on Operator_Name, and the lookup is skipped when the name
                // is unchanged from oldName, so a record never collides with itself. Example: with
                // oldName "A" and new name "B", an existing "B" sets errorMsg and returns false
                // without calling Update.
                if (entity.Operator_Name != oldName && ExistsByName(entity.Operator_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Operator_Name + "]的短信发送！";
                    return false;
                }
                return sMSSendObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSend.SMSSend.Update(...):" + ex.Message);
            }
        }
 
        /// <summary>
        /// 判断ID是否已经存在
        /// </summary>
        /// <param name="rID">RID</param>
        /// <returns>存在返回True,否则返回False</returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                return sMSSendObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSend.SMSSend.ExistsByID(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 判断名称是否已经存在
        /// </summary>
        /// <param name="operator_Name">员工姓名</param>
        /// <returns>存在返回True,否则返回False</returns>
        public bool ExistsByName(string operator_Name)
        {
            try
            {
                // Queries master records by operator name; Update relies on this for its duplicate
                // check.
                return sMSSendObj.ExistsByName(operator_Name);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSend.SMSSend.ExistsByName(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取实体对象
        /// </summary>
        /// <param name="rID">记录ID</param>
        /// <returns>返回实体对象</returns>
        public Model.SMS.SMSSendInfo GetEntity(int rID)
        {
            try
            {
                // Returns whatever the data layer gives for the ID; this layer adds no not-found
                // handling.
                return sMSSendObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSend.SMSSend.GetEntity(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="sqlFilter">数据过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>返回结果集列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are passed through unchanged; this layer does not inspect
                // them.
                return sMSSendObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSend.SMSSend.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="currPage">当前页数,传入0则返回全部</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">数据过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>返回结果集列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging arguments are forwarded as given, so page numbering and the handling of
                // pageSize are decided by the data layer.
                return sMSSendObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSend.SMSSend.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取数据总数
        /// </summary>
        /// <param name="sqlFilter">数据过滤条件</param>
        /// <returns>返回结果集列表</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Pairs with the paged GetDataList: pass the same sqlFilter so the total matches
                // the pages shown.
                return sMSSendObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSend.SMSSend.GetDataListCnt(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取实体对象列表
        /// </summary>
        /// <param name="sqlCondition">查询条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>返回实体对象列表</returns>
        public List<Model.SMS.SMSSendInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Runs the same query as the unpaged GetDataList and then maps the rows. Only
                // master fields are filled, and SendItems on the returned entities is not loaded
                // here.
                DataTable dtbl = sMSSendObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtbl);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSend.SMSSend.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取实体对象列表-手动分页
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>返回实体对象列表</returns>
        public List<Model.SMS.SMSSendInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtbl = sMSSendObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // Maps just the requested page, so the list holds at most one page of rows.
                return ConvertDataTableToEntityList(dtbl);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSend.SMSSend.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 将DataTable转换为实体对象列表
        /// </summary>
        /// <param name="dtb">DataTable对象</param>
        /// <returns>返回实体对象列表</returns>
        private List<Model.SMS.SMSSendInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Rows are mapped in table order, one new entity per row, so an empty table yields an
            // empty list rather than null.
            List<Model.SMS.SMSSendInfo> entityList = new List<Model.SMS.SMSSendInfo>();
            Model.SMS.SMSSendInfo entity = null;
            for (int index = 0; index < dtb.Rows.Count; index++)
            {
                entity = new Model.SMS.SMSSendInfo();
                DataRow dr = dtb.Rows[index];
                // Each column is read only when it is not DBNull, so a null column leaves the
                // property at the SMSSendInfo default. Every listed column must exist in the
                // table, because the DataRow indexer throws for an unknown column name.
                if (dr["RID"] != DBNull.Value)
                {
                    entity.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["Shop_Code"] != DBNull.Value)
                {
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                }
                if (dr["Shop_Name"] != DBNull.Value)
                {
                    entity.Shop_Name = dr["Shop_Name"].ToString();
                }
                if (dr["Send_Reason"] != DBNull.Value)
                {
                    entity.Send_Reason = dr["Send_Reason"].ToString();
                }
                if (dr["Send_Count"] != DBNull.Value)
                {
                    // Convert.ToInt32 and Convert.ToDateTime throw if the stored value cannot be
                    // converted. That exception reaches the calling GetList, which wraps it.
                    entity.Send_Count = Convert.ToInt32(dr["Send_Count"]);
                }
                if (dr["Planning_Send_Date"] != DBNull.Value)
                {
                    entity.Planning_Send_Date = Convert.ToDateTime(dr["Planning_Send_Date"]);
                }
                if (dr["SMS_Content"] != DBNull.Value)
                {
                    entity.SMS_Content = dr["SMS_Content"].ToString();
                }
                if (dr["Operator_Code"] != DBNull.Value)
                {
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                }
                if (dr["Operator_Name"] != DBNull.Value)
                {
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                }
                if (dr["Operate_Date"] != DBNull.Value)
                {
                    entity.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
                }
                entityList.Add(entity);
            }
            return entityList;
        }

        /// <summary>
        /// 添加短信发送子记录
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>成功返回True,失败返回False</returns>
        public bool AddItem(Model.SMS.SMSSendItemInfo entity)
        {
            try
            {
                // Inserts one item row on its own, outside any transaction, using the
                // single-argument Insert overload. The caller must set MasterID to an existing
                // master record first. The exception prefix here reads SMSSendItem.Insert, not
                // AddItem.
                return sMSSendItemObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSend.SMSSendItem.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取发送数据列表
        /// </summary>
        /// <param name="currPage">当前页数,传入0则返回全部</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">数据过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>返回结果集列表</returns>
        public DataTable GetSendItemDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Reads item rows through sMSSendItemObj rather than the master table, with the
                // same paging arguments as GetDataList.
                return sMSSendItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSend.SMSSend.GetSendItemDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取发送数据总数
        /// </summary>
        /// <param name="sqlFilter">数据过滤条件</param>
        /// <returns>返回结果集列表</returns>
        public int GetSendItemDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts item rows; pass the same sqlFilter as GetSendItemDataList so the total
                // matches its pages.
                return sMSSendItemObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSend.SMSSend.GetSendItemDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

    }
}
