/*
 * Adds business rules and error wrapping around the SMS send-reason data-access object. Add and
 * Update reject a reason whose name is already taken. The other public methods pass their
 * arguments straight through to the data layer. Rule failures come back as false with a message in
 * errorMsg and are never thrown. Any exception is caught and rethrown as a new Exception whose
 * message is CODE_PATH, the class and method name, and the inner message. The list methods return
 * either the raw DataTable or a typed list built from the same query by
 * ConvertDataTableToEntityList.
 */
using System;
using System.Collections.Generic;
using System.Data;


using PRINENOR.Modules.Membershop.Core.Models.SMS;
using PRINENOR.Modules.Membershop.Core.DataAccess.SMS;


namespace PRINENOR.Modules.Membershop.Core.Business.SMS
{
    /// <summary>
    /// 短信发送目的分类
    /// </summary>	
    public class SMSSendReason
    {
        /// <summary>
        /// Prefix for rethrown exception messages. For example, Add produces
        /// "Core.SMSSendReason.SMSSendReason.Add(...):" followed by the inner exception's message.
        /// </summary>
        private const string CODE_PATH = "Core.SMSSendReason.";
        /// <summary>
        /// Data-access instance created once in the constructor and reused by every method of this
        /// object; no method replaces it.
        /// </summary>
        private DataAccess.SMS.SMSSendReason sMSSendReasonObj;
        public SMSSendReason()
		{
            sMSSendReasonObj = new DataAccess.SMS.SMSSendReason();
		}
        /// <summary>
        /// 添加新记录
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Add(SMSSendReasonInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg is set only when the duplicate-name check fails. It stays null on success
            // and when an exception is thrown.
            errorMsg = null;
            try
            {
                // Name uniqueness is tested first, so a duplicate name returns false with a
                // message and Insert is never called.
                if (ExistsByName(entity.Reason_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Reason_Name + "]的发送目的！";
                    return false;
                }
                
                // Returns whatever the data layer reports for the insert; an exception from it is
                // wrapped by the catch below.
                return sMSSendReasonObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // The new exception carries only the inner message text, so the original exception
                // type and stack trace are not passed on to the caller.
                throw new Exception(CODE_PATH + "SMSSendReason.Add(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="reason_Code"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Delete(string reason_Code, out string errorMsg, params object[] args)
        {
            // errorMsg is always null here, so a false return from Delete carries no message.
            errorMsg = null;
            try
            {
                // Deletes by reason code alone, with no business rule checked first.
                return sMSSendReasonObj.Delete(reason_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendReason.Delete(...):" + ex.Message);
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
        public bool Update(SMSSendReasonInfo entity,string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The duplicate test runs only when the name has changed. Saving a record under
                // its own name (oldName "Birthday", new name "Birthday") skips ExistsByName, which
                // would otherwise find the record itself and reject the update. The != comparison
                // is ordinal and case-sensitive, so "birthday" versus "Birthday" counts as a
                // change.
                if (entity.Reason_Name != oldName
                    && ExistsByName(entity.Reason_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Reason_Name + "]的发送目的！";
                    return false;
                }

                // Reached only when the name is unchanged or free; the data layer's result is
                // returned as is.
                return sMSSendReasonObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendReason.Update(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 判断数据库中是否已经存在指定ID标识的记录
        /// </summary>
        /// <param name="reason_Code"></param>        
        public bool ExistsByID(string reason_Code)
        {
            try
            {
                // Checks by primary key only; it is not used by the rules in this class.
                return sMSSendReasonObj.ExistsByID(reason_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendReason.ExistsByID(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 判断数据库中是否已经存在指定名称标识的记录
        /// </summary>
        /// <param name="reason_Name"></param>        
        public bool ExistsByName(string reason_Name)
        {
            try
            {
                // Add and Update both rely on this call, so its matching rules decide what counts
                // as a duplicate name.
                return sMSSendReasonObj.ExistsByName(reason_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendReason.ExistsByName(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据主键，获取分类记录
        /// </summary>
        /// <param name="reason_Code"></param>
        public SMSSendReasonInfo GetEntity(string reason_Code)
        {
            try
            {
                // The entity is returned exactly as the data layer gives it, with no null handling
                // here.
                return sMSSendReasonObj.GetEntity(reason_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendReason.GetEntity(...):" + ex.Message);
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
                // sqlFilter and orderBy are raw SQL fragments handed unchanged to the data layer,
                // so callers must supply valid syntax and quoting.
                return sMSSendReasonObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendReason.GetDataList(...):" + ex.Message);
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
                // Page numbering and bounds are left to the data layer; all four arguments are
                // forwarded unchanged.
                return sMSSendReasonObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendReason.GetDataList(...):" + ex.Message);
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
                // Takes the same kind of raw filter fragment as GetDataList and returns only the
                // count.
                return sMSSendReasonObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendReason.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件获取列表
        /// </summary>
        /// <param name="sqlCondition">查询条件子字符串</param>
        /// <param name="orderBy">排序条件子字符串</param>
        public List<SMSSendReasonInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Runs the same unpaged query as GetDataList, then maps each row to an entity.
                DataTable dtb = sMSSendReasonObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendReason.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据查询条件获取指定页码处的列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页包含的记录数量</param>
        /// <param name="sqlFilter">查询条件子字符串</param>
        /// <param name="orderBy">排序条件子字符串</param>
        public List<SMSSendReasonInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged form of GetList; the page selection happens in the data layer before
                // conversion.
                DataTable dtb = sMSSendReasonObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendReason.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据集记录转成实体对象列表
        /// </summary>
        /// <returns></returns>
        private List<SMSSendReasonInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<SMSSendReasonInfo> list = new List<SMSSendReasonInfo>();
            SMSSendReasonInfo entity = null;
            // An empty table yields an empty list, never null.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new SMSSendReasonInfo();
                DataRow dr = dtb.Rows[i];
                // Each column is copied only when it is not DBNull, so a NULL value leaves the
                // property at the default of a new SMSSendReasonInfo. A missing column makes the
                // DataRow indexer throw, and the calling GetList wraps that exception.
                if (dr["Reason_Code"] != DBNull.Value)
                {
                    entity.Reason_Code = dr["Reason_Code"].ToString();
                }
                if (dr["Reason_Name"] != DBNull.Value )
                {
                    entity.Reason_Name = dr["Reason_Name"].ToString();
                }                
                if (dr["Status"] != DBNull.Value )
                {
                    // Status is stored as its string form, whatever the column type.
                    entity.Status = dr["Status"].ToString();
                }
                list.Add(entity);
            }
            return list;
        }

        #endregion
    }
}
