/*
 * Wraps a data-access object for SMS sending interface records in a business layer that adds a
 * name-uniqueness check and turns query tables into entity lists. Each instance creates one
 * DataAccess.SMS.SMSInterface in its constructor, and every public method delegates to it. Add and
 * Update call ExistsByName before writing, and they report a duplicate name through the errorMsg
 * out parameter and a false result rather than an exception. Any exception from the data layer or
 * from row mapping is replaced by a plain Exception whose message is CODE_PATH, the class and
 * method name, and the inner message. The list methods fetch a DataTable and pass it to the
 * private converter, which builds one entity per row.
 */
using System;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Models.SMS;
using PRINENOR.Modules.Membershop.Core.Enums;
using System.Collections.Generic;

namespace PRINENOR.Modules.Membershop.Core.Business.SMS
{
    /// <summary>
    /// 逻辑处理类。
    /// </summary>
    public class SMSInterface
    {
        /// <summary>
        /// Prefix for every rethrown exception message in this class.
        /// </summary>
        private const string CODE_PATH = "Core.SMSInterface.";

        /// <summary>
        /// Created once per instance in the constructor and never reassigned, so all calls on one
        /// business object share this data-access object.
        /// </summary>
        private DataAccess.SMS.SMSInterface sMSInterfaceObj;

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        public SMSInterface()
        {
            sMSInterfaceObj = new DataAccess.SMS.SMSInterface();
        }

        #region 事务逻辑

        /// <summary>
        /// 插入一个短信发送接口实体。
        /// 
        /// </summary>
        /// <param name="entity">短信发送接口实体</param>
        /// <param name="errorMsg">错误消息</param>
        /// <param name="args">拓展参数</param>
        /// <returns>成功插入则返回真，否则返回假</returns>
        public bool Add(SMSInterfaceInfo entity, out string errorMsg, params object[] args)
        {
            // The out parameter is set before the try so it is assigned on every path: it stays
            // null on success, when the data layer returns false, and when an exception is thrown.
            errorMsg = null;


            try
            {
                //检查名称是否已经被使用
                if (this.ExistsByName(entity.Interface_Name))
                {
                    // A duplicate name comes back as a message and a false result, not as an
                    // exception, and nothing is inserted.
                    errorMsg = "系统中已经存在名称为[" + entity.Interface_Name + "]的短信发送接口！";
                    return false;
                }

                // Reached only when the name is free, and the result is whatever the data layer's
                // Insert reports.
                return sMSInterfaceObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // Because CODE_PATH already ends in the class name, the message reads
                // "Core.SMSInterface.SMSInterface.Add(...):" followed by the inner text. The
                // original exception type, stack trace and inner exception are not kept.
                throw new Exception(CODE_PATH + "SMSInterface.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一个短信发送接口实体。
        /// 
        /// </summary>
        /// <param name="interface_ID">短信发送接口ID</param>
        /// <param name="errorMsg">错误消息</param>
        /// <param name="args">拓展参数</param>
        /// <returns>成功删除则返回真，否则返回假</returns>
        public bool Delete(string interface_ID, out string errorMsg, params object[] args)
        {
            // No validation runs here, so errorMsg is always null and a false result can only come
            // from the data layer.
            errorMsg = null;


            try
            {
                // Deletion runs no in-use check here.
                return sMSInterfaceObj.Delete(interface_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSInterface.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新一个短信发送接口实体。
        /// 
        /// </summary>
        /// <param name="entity">短信发送接口实体</param>
        /// <param name="oldName">更新之前的原名称</param>
        /// <param name="errorMsg">错误消息</param>
        /// <param name="args">拓展参数</param>
        /// <returns>成功更新则返回真，否则返回假</returns>
        public bool Update(SMSInterfaceInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;


            try
            {
                //在业务逻辑层验证指定新名称的在系统中是否已经被使用，如果更名称未变则不需验证
                if (entity.Interface_Name != oldName && this.ExistsByName(entity.Interface_Name))
                {
                    // The != check is an ordinal, case-sensitive comparison, so renaming "Alpha"
                    // to "alpha" still triggers the lookup, and only an identical name skips it.
                    // The caller must pass the stored name as oldName, or an unchanged name may be
                    // checked against itself and rejected.
                    errorMsg = "系统中已经存在名称为[" + entity.Interface_Name + "]的短信发送接口！";
                    return false;
                }

                // The entity is the only thing passed to the data layer, so the record to update
                // is chosen from the entity and not from oldName.
                return sMSInterfaceObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSInterface.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据短信发送接口ID判断指定的主键是否在系统中存在。
        /// </summary>
        /// <param name="interface_ID">短信发送接口ID</param>
        /// <returns></returns>
        public bool ExistsByID(string interface_ID)
        {
            try
            {
                // Unlike Add and Update, the existence and query methods have no errorMsg, so
                // failures reach the caller only as the rewrapped exception.
                return sMSInterfaceObj.ExistsByID(interface_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSInterface.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据短信发送接口中文名称判断指定的主键是否在系统中基于给定的名称存在。
        /// </summary>
        /// <param name="interface_Name"></param>
        /// <returns></returns>
        public bool ExistsByName(string interface_Name)
        {
            try
            {
                // Add and Update call this method, so a failure here is wrapped twice. An example
                // message is
                // "Core.SMSInterface.SMSInterface.Add(...):Core.SMSInterface.SMSInterface.ExistsByName(...):"
                // followed by the inner text.
                return sMSInterfaceObj.ExistsByName(interface_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSInterface.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取一个短信发送接口实体。
        /// 
        /// </summary>
        /// <param name="interface_ID">短信发送接口ID</param>
        /// <returns></returns>
        public SMSInterfaceInfo GetEntity(string interface_ID)
        {
            // Whatever the data layer returns for an unknown ID is passed back unchanged.
            try
            {
                //获取实体
                return sMSInterfaceObj.GetEntity(interface_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSInterface.GetEntity(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 得到一个DataTable数据列表。
        /// </summary>
        /// <param name="sqlFilter">填写的sql过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are forwarded untouched, with no escaping or validation in
                // this layer.
                return sMSInterfaceObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSInterface.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到一个DataTable数据列表。
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页行数</param>
        /// <param name="sqlFilter">SQL条件语句</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging arguments are forwarded without range checks, so page numbering and the
                // handling of zero or negative values are left to the data layer.
                return sMSInterfaceObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSInterface.GetDataList(...):" + ex.Message);
            }
        }
		
        /// <summary>
        /// 得到数据列表数量
        /// </summary>
        /// <param name="sqlFilter">SQL条件语句</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Use the same sqlFilter as the paged GetDataList to get the total row count, from
                // which the caller can work out the number of pages.
                return sMSInterfaceObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSInterface.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件查询数据实体
        /// </summary>
        /// <param name="sqlFilter">SQL条件语句</param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<SMSInterfaceInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                DataTable data = sMSInterfaceObj.GetDataList(sqlFilter, orderBy);
                // A null table from the data layer makes the converter throw a
                // NullReferenceException, which is rewrapped as a GetList failure.
                return this.ConvertDataTableToEntityList(data);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSInterface.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件查询数据实体
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页行数</param>
        /// <param name="sqlFilter">SQL条件语句</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns></returns>
        public List<SMSInterfaceInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable data = sMSInterfaceObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // Only the rows of the requested page are mapped, so the list length is at most
                // what the data layer returned for that page.
                return this.ConvertDataTableToEntityList(data);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSInterface.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Maps interface rows to entities. DBNull leaves the property null, and every listed
        /// column must exist in the table or it throws.
        /// </summary>
        private List<SMSInterfaceInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table yields an empty list, never null.
            List<SMSInterfaceInfo> infoColl = new List<SMSInterfaceInfo>();
            SMSInterfaceInfo info = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                // A fresh entity is made for each row, so every list item is a separate object.
                info = new SMSInterfaceInfo();
                DataRow dr = dtb.Rows[i];
                // Every value is stored as text through ToString, including Interface_Status and
                // Interface_SendType, so a numeric column value of 1 becomes "1".
                if ((dr["Interface_ID"]) != DBNull.Value)
                {
                    info.Interface_ID = dr["Interface_ID"].ToString();
                }
                if ((dr["Interface_Name"]) != DBNull.Value)
                {
                    info.Interface_Name = dr["Interface_Name"].ToString();
                }
                if ((dr["Interface_ConfigPage_URL"]) != DBNull.Value)
                {
                    info.Interface_ConfigPage_URL = dr["Interface_ConfigPage_URL"].ToString();
                }
                if ((dr["Interface_NotifyPage_URL"]) != DBNull.Value)
                {
                    info.Interface_NotifyPage_URL = dr["Interface_NotifyPage_URL"].ToString();
                }
                if ((dr["Interface_SendPage_URL"]) != DBNull.Value)
                {
                    info.Interface_SendPage_URL = dr["Interface_SendPage_URL"].ToString();
                }
                if ((dr["Interface_VerificationCodeSendPage_URL"]) != DBNull.Value)
                {
                    info.Interface_VerificationCodeSendPage_URL = dr["Interface_VerificationCodeSendPage_URL"].ToString();
                }
                if ((dr["Interface_Status"]) != DBNull.Value)
                {
                    info.Interface_Status = dr["Interface_Status"].ToString();
                }
                if ((dr["Interface_Desc"]) != DBNull.Value)
                {
                    info.Interface_Desc = dr["Interface_Desc"].ToString();
                }
                if ((dr["Interface_SendType"]) != DBNull.Value)
                {
                    info.Interface_SendType = dr["Interface_SendType"].ToString();
                }
                if ((dr["Signature"]) != DBNull.Value)
                {
                    info.Signature = dr["Signature"].ToString();
                }
                if ((dr["Signature_Position"]) != DBNull.Value)
                {
                    info.Signature_Position = dr["Signature_Position"].ToString();
                }
                infoColl.Add(info);
            }
            // The list keeps the row order of the table, so the orderBy passed to the data layer
            // decides the order of the entities.
            return infoColl;
        }

        #endregion

    }
}
