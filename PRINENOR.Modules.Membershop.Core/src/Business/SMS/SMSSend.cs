/*
 * Business layer for outgoing SMS batches, built over two data-access objects: one for the batch
 * master rows and one for its per-recipient items. The full Add opens a TransactionWrapper and
 * inserts the master row first. It then stamps the new master ID on every item before inserting
 * the items in the same transaction, and commits only if every insert reports success. The other
 * members pass straight through to the data-access objects, and the list reads map DataTable rows
 * to SMSSendInfo objects. Every method rethrows failures as a plain Exception whose message is
 * prefixed with CODE_PATH and a method label.
 */
using System;
using System.Collections.Generic;
using System.Data;


using PRINENOR.Modules.Membershop.Core.Models.SMS;
using PRINENOR.Modules.Membershop.Core.DataAccess.SMS;


namespace PRINENOR.Modules.Membershop.Core.Business.SMS
{
    /// <summary>
    /// 短信发送
    /// </summary>	
    public class SMSSend
    {
        /// <summary>
        /// Prefix for every wrapped exception message, so callers can see from the text which class
        /// failed.
        /// </summary>
        private const string CODE_PATH = "Core.SMSSend.";
        /// <summary>
        /// Data-access object for the batch master rows; created once per instance and shared by
        /// all master reads and writes.
        /// </summary>
        private DataAccess.SMS.SMSSend sMSSendObj;
        /// <summary>
        /// Data-access object for the batch item rows, used by the transactional Add and by the
        /// item methods at the end of the class.
        /// </summary>
        private DataAccess.SMS.SMSSendItem sMSSendItemObj;
        public SMSSend()
		{
             sMSSendObj = new DataAccess.SMS.SMSSend();
             sMSSendItemObj = new DataAccess.SMS.SMSSendItem();
		}
        /// <summary>
        /// 添加新记录
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="masterID"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Add(SMSSendInfo entity, out int masterID, out string errorMsg, params object[] args)
        {
            // masterID is preset to 0 so it is assigned on every exit path, including the false
            // return and the thrown exception.
            masterID = 0;
            errorMsg = null;
            try
            {
                //实例事务  
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        // Inserts only the master row; entity.SendItems is not read by this
                        // overload. The new key comes back through masterID.
                        bool isInserted = sMSSendObj.Insert(entity, tw.Transaction, out masterID);
                        if (isInserted)
                        {
                            //没有抛出异常，则提交事务。  
                            tw.Complete();
                            // The commit happens only when the insert reports true. A false result
                            // without an exception falls through to return false without calling
                            // Complete.
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                        //出现异常，回滚事务！  
                        tw.Rollback();
                        // The exception is rethrown after the rollback, so the outer catch still
                        // wraps it with the class prefix.
                        throw;
                    }
                    finally
                    {
                        tw.Dispose();
                    }
                }

                // Reached only when the insert returned false without throwing.
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.Add(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 添加新记录
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Add(SMSSendInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                //实例事务  
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        //开启事务  
                        tw.BeginTrans();

                        // masterID is the only link between the master row and its items; a value
                        // of 0 is taken as a failed master insert.
                        int masterID = 0;
                        bool isMasterInserted = sMSSendObj.Insert(entity, tw.Transaction, out masterID);
                        bool areItemsInserted = true;
                        if (masterID == 0)
                        {
                            // Throwing here goes through the inner catch, so the transaction is
                            // rolled back. The caller then sees CODE_PATH + "SMSSend.Add(...):"
                            // followed by this message.
                            throw new Exception("插入主记录失败！");
                        }
                        // Each item receives the new master key before its insert, and all inserts
                        // share tw.Transaction with the master insert. A null SendItems makes
                        // foreach throw, which also rolls back.
                        foreach (SMSSendItemInfo item in entity.SendItems)
                        {
                            item.MasterID = masterID;
                            // The && short-circuits, so after the first false no further item
                            // inserts are attempted. With items A, B and C, if B returns false
                            // then C is never inserted, areItemsInserted ends false and the method
                            // returns false without committing.
                            areItemsInserted = areItemsInserted && sMSSendItemObj.Insert(item, tw.Transaction);
                        }

                        // Commit requires both the master result and every attempted item result
                        // to be true.
                        if (isMasterInserted && areItemsInserted)
                        {
                            //没有抛出异常，则提交事务。  
                            tw.Complete();
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                        //出现异常，回滚事务！  
                        tw.Rollback();
                        throw;
                    }
                    finally
                    {
                        tw.Dispose();
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.Add(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="rID"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Deletes through the master data-access object only; this method touches no item
                // rows itself.
                return sMSSendObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.Delete(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="oldName"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Update(SMSSendInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The duplicate check runs only when Operator_Name has changed from oldName. For
                // example, renaming "A" to "B" is refused if some record already has Operator_Name
                // "B", while saving "A" unchanged skips the check.
                if (entity.Operator_Name != oldName
                    && ExistsByName(entity.Operator_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Operator_Name + "]的短信发送！";
                    return false;
                }

                // The result comes directly from the data-access Update.
                return sMSSendObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.Update(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 判断数据库中是否已经存在指定ID标识的记录
        /// </summary>
        /// <param name="rID"></param>        
        public bool ExistsByID(int rID)
        {
            try
            {
                return sMSSendObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.ExistsByID(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 判断数据库中是否已经存在指定名称标识的记录
        /// </summary>
        /// <param name="operator_Name"></param>        
        public bool ExistsByName(string operator_Name)
        {
            try
            {
                return sMSSendObj.ExistsByName(operator_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.ExistsByName(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据主键，获取记录
        /// </summary>
        /// <param name="rID"></param>
        public SMSSendInfo GetEntity(int rID)
        {
            try
            {
                return sMSSendObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.GetEntity(...):" + ex.Message);
            }
        }

        #region 用于前台程序获取列表数据源

        /// <summary>
        /// 根据条件获取列表
        /// </summary>        
        /// <param name="sqlFilter">查询条件子字符串</param>
        /// <param name="orderBy">排序条件子字符串</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are passed unchanged as SQL fragments to the data-access
                // layer.
                return sMSSendObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页包含的记录数量</param>
        /// <param name="sqlFilter">查询条件子字符串</param>
        /// <param name="orderBy">排序条件子字符串</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged form of the list read; use it with GetDataListCnt and the same sqlFilter
                // to get the total for page counts.
                return sMSSendObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据查询条件获取记录条数
        /// </summary>
        /// <param name="sqlFilter">查询条件子字符串</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return sMSSendObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件获取列表
        /// </summary>
        /// <param name="sqlCondition">查询条件子字符串</param>
        /// <param name="orderBy">排序条件子字符串</param>
        public List<SMSSendInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // GetList runs the same query as GetDataList and then maps each row to an entity.
                DataTable dtb = sMSSendObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据查询条件获取指定页码处的列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页包含的记录数量</param>
        /// <param name="sqlFilter">查询条件子字符串</param>
        /// <param name="orderBy">排序条件子字符串</param>
        public List<SMSSendInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = sMSSendObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据集记录转成实体对象列表
        /// </summary>
        /// <returns></returns>
        private List<SMSSendInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Produces one entity per row, in row order. Every listed column must exist in the
            // table, because the DataRow indexer throws for an unknown column name. A DBNull
            // column leaves that property at its default.
            List<SMSSendInfo> list = new List<SMSSendInfo>();
            SMSSendInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new SMSSendInfo();
                DataRow dr = dtb.Rows[i];
                if (dr["RID"] != DBNull.Value)
                {
                    entity.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["Shop_Code"] != DBNull.Value)
                {
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                }
                if (dr["Shop_Name"] != DBNull.Value )
                {
                    entity.Shop_Name = dr["Shop_Name"].ToString();
                }
                if (dr["Send_Reason"] != DBNull.Value )
                {
                    entity.Send_Reason = dr["Send_Reason"].ToString();
                }
                if (dr["Send_Count"] != DBNull.Value)
                {
                    // Send_Count and RID go through Convert.ToInt32, so a non-numeric value throws
                    // and the whole conversion fails.
                    entity.Send_Count = Convert.ToInt32(dr["Send_Count"]);
                }
                if (dr["Planning_Send_Date"] != DBNull.Value)
                {
                    entity.Planning_Send_Date = Convert.ToDateTime(dr["Planning_Send_Date"]);
                }
                if (dr["SMS_Content"] != DBNull.Value )
                {
                    entity.SMS_Content = dr["SMS_Content"].ToString();
                }
                if (dr["SMS_Interface_ID"] != DBNull.Value )
                {
                    entity.SMS_Interface_ID = dr["SMS_Interface_ID"].ToString();
                }
                if (dr["SMS_Interface_Name"] != DBNull.Value )
                {
                    entity.SMS_Interface_Name = dr["SMS_Interface_Name"].ToString();
                }
                if (dr["Operator_Code"] != DBNull.Value )
                {
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                }
                if (dr["Operator_Name"] != DBNull.Value )
                {
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                }
                if (dr["Operate_Date"] != DBNull.Value)
                {
                    entity.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
                }
                list.Add(entity);
            }
            return list;
        }

        #endregion


        #region 发送项目

        /// <summary>
        /// 新增发送项目
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool AddItem(SMSSendItemInfo entity)
        {
            try
            {
                // Inserts a single item with no transaction. MasterID is not set here, so the item
                // keeps whatever value the caller assigned. The wrapped error message is labelled
                // as the item insert, not as AddItem.
                return sMSSendItemObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendItem.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取发送项列表
        /// </summary>        
        /// <param name="sqlFilter">查询条件子字符串</param>
        /// <param name="orderBy">排序条件子字符串</param>
        public DataTable GetSendItemDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged item read; the filter is passed through unchanged, exactly as for the
                // master list.
                return sMSSendItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.GetSendItemDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据查询条件获取发送项记录条数
        /// </summary>
        /// <param name="sqlFilter">查询条件子字符串</param>
        public int GetSendItemDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts item rows for the same filter, to pair with GetSendItemDataList when
                // paging.
                return sMSSendItemObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.GetSendItemDataListCnt(...):" + ex.Message);
            }
        }
        #endregion
    }
}
