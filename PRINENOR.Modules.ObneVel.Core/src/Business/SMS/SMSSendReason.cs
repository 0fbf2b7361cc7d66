/*
 * Business layer for SMS send reasons, keyed by a string Reason_Code and carrying a Reason_Name
 * and a Status. Every method hands work to one DataAccess.SMS.SMSSendReason object created in the
 * constructor. Any exception is rethrown as a new Exception whose message is the method path plus
 * the original message. Add and Update first check Reason_Name against stored records through
 * ExistsByName, and on a clash they return false with a message in errorMsg. List methods either
 * return the DataTable as is or map its rows to SMSSendReasonInfo objects.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PRINENOR.Modules.ObneVel.Core.Business.SMS
{
    /// <summary>
    /// 短信发送目的类
    /// </summary>
    public class SMSSendReason
    {
        #region 常量
        /// <summary>
        /// 代码路径
        /// </summary>
        private const string CODE_PATH = "Core.SMSSendReason.";
        /// <summary>
        /// 短信发送目的数据对象
        /// </summary>
        private DataAccess.SMS.SMSSendReason sMSSendReasonObj = null;
        #endregion
        #region 构造函数
        public SMSSendReason()
        {
            // The single data object is created once and shared by all calls on this instance.
            sMSSendReasonObj = new DataAccess.SMS.SMSSendReason();
        }
        #endregion
        #region 方法
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">参数列表</param>
        /// <returns>成功返回True,失败返回False或抛出异常信息</returns>
        public bool Add(Model.SMS.SMSSendReasonInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg is null on every path except a name clash. Other failures show as a false
            // return from Insert or as an exception.
            errorMsg = null;
            try
            {
                // The name check runs before the insert, so a duplicate name returns false without
                // calling Insert. Example: with a reason named "Birthday" already stored, adding
                // another "Birthday" sets errorMsg to the duplicate message and returns false.
                if (ExistsByName(entity.Reason_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Reason_Name + "]的发送目的！";
                    return false;
                }
                return sMSSendReasonObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // The new exception keeps only the message text; the original exception and its
                // stack trace are not attached.
                throw new Exception("Core.SMSSendReason.SMSSendReason.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="reason_Code">发送目的编码</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">其他参数</param>
        /// <returns>成功返回True,失败返回False或抛出异常信息</returns>
        public bool Delete(string reason_Code, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Removal is keyed by the string reason code and goes straight to the data layer.
                // errorMsg stays null, so failure shows only as a false return or an exception.
                return sMSSendReasonObj.Delete(reason_Code);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSendReason.SMSSendReason.Delete(...):" + ex.Message);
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
        public bool Update(Model.SMS.SMSSendReasonInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The clash check is skipped when the name is unchanged, so only a rename can fail
                // here. Example: with oldName "A" and entity name "A", the call goes straight to
                // Update. With name "B" and an existing "B", it returns false with errorMsg set.
                if (entity.Reason_Name != oldName && ExistsByName(entity.Reason_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Reason_Name + "]的发送目的！";
                    return false;
                }
                return sMSSendReasonObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSendReason.SMSSendReason.Update(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 判断ID是否已经存在
        /// </summary>
        /// <param name="reason_Code">发送目的编码</param>
        /// <returns>存在返回True,否则返回False</returns>
        public bool ExistsByID(string reason_Code)
        {
            try
            {
                // Looks the record up by its string reason code.
                return sMSSendReasonObj.ExistsByID(reason_Code);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSendReason.SMSSendReason.ExistsByID(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 判断名称是否已经存在
        /// </summary>
        /// <param name="reason_Name">发送目的名称</param>
        /// <returns>存在返回True,否则返回False</returns>
        public bool ExistsByName(string reason_Name)
        {
            try
            {
                // Add and Update both depend on this lookup for the duplicate-name rule.
                return sMSSendReasonObj.ExistsByName(reason_Name);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSendReason.SMSSendReason.ExistsByName(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取实体对象
        /// </summary>
        /// <param name="reason_Code">发送目的编码</param>
        /// <returns>返回实体对象</returns>
        public Model.SMS.SMSSendReasonInfo GetEntity(string reason_Code)
        {
            try
            {
                // Returns the data layer's result for the code unchanged; no not-found handling is
                // added here.
                return sMSSendReasonObj.GetEntity(reason_Code);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSendReason.SMSSendReason.GetEntity(...):" + ex.Message);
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
                return sMSSendReasonObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSendReason.SMSSendReason.GetDataList(...):" + ex.Message);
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
                // Paging arguments are forwarded as given, so page numbering is decided by the
                // data layer.
                return sMSSendReasonObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSendReason.SMSSendReason.GetDataList(...):" + ex.Message);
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
                // Pass the same sqlFilter as the paged GetDataList so the total matches the pages
                // shown.
                return sMSSendReasonObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSendReason.SMSSendReason.GetDataListCnt(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取实体对象列表
        /// </summary>
        /// <param name="sqlCondition">查询条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>返回实体对象列表</returns>
        public List<Model.SMS.SMSSendReasonInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // The unpaged query result is mapped to entities, so the list holds every matching
                // row.
                DataTable dtbl = sMSSendReasonObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtbl);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSendReason.SMSSendReason.GetList(...):" + ex.Message);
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
        public List<Model.SMS.SMSSendReasonInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Maps just the requested page, so the list holds at most one page of rows.
                DataTable dtbl = sMSSendReasonObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtbl);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSSendReason.SMSSendReason.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 将DataTable转换为实体对象列表
        /// </summary>
        /// <param name="dtb">DataTable对象</param>
        /// <returns>返回实体对象列表</returns>
        private List<Model.SMS.SMSSendReasonInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<Model.SMS.SMSSendReasonInfo> entityList = new List<Model.SMS.SMSSendReasonInfo>();
            Model.SMS.SMSSendReasonInfo entity = null;
            // One new entity is made per row, in table order, so an empty table gives an empty
            // list, not null.
            for (int index = 0; index < dtb.Rows.Count; index++)
            {
                entity = new Model.SMS.SMSSendReasonInfo();
                DataRow dr = dtb.Rows[index];
                // DBNull columns are skipped, leaving the property at the SMSSendReasonInfo
                // default. All three column names must be present, or the DataRow indexer throws.
                if (dr["Reason_Code"] != DBNull.Value)
                {
                    entity.Reason_Code = dr["Reason_Code"].ToString();
                }
                if (dr["Reason_Name"] != DBNull.Value)
                {
                    entity.Reason_Name = dr["Reason_Name"].ToString();
                }
                if (dr["Status"] != DBNull.Value)
                {
                    // Status is copied in its string form, whatever type the column holds.
                    entity.Status = dr["Status"].ToString();
                }
                entityList.Add(entity);
            }
            return entityList;
        }
        #endregion
    }
}
