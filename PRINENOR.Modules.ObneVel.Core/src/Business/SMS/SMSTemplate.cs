/*
 * Business layer for SMS message templates: each public method passes its call to one data-access
 * SMSTemplate object and rethrows any failure as a plain Exception whose message starts with a
 * method prefix. Add and Update first refuse a Title that ExistsByName already reports, and return
 * false with a user-facing errorMsg instead of throwing. The GetList overloads fetch a DataTable
 * through the same GetDataList calls that callers can use directly, then map each row to an
 * SMSTemplateInfo in ConvertDataTableToEntityList. No state is shared between calls beyond the
 * data-access object made in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PRINENOR.Modules.ObneVel.Core.Business.SMS
{
    /// <summary>
    /// 短信模板类
    /// </summary>
    public class SMSTemplate
    {
        #region 常量
        /// <summary>
        /// 代码路径
        /// </summary>
        private const string CODE_PATH = "Core.SMSTemplate.";
        /// <summary>
        /// 短信模板数据对象
        /// </summary>
        private DataAccess.SMS.SMSTemplate sMSTemplateObj = null;
        #endregion
        #region 构造函数
        /// <summary>
        /// Creates the single data-access object that every method in this instance goes through.
        /// </summary>
        public SMSTemplate()
        {
            sMSTemplateObj = new DataAccess.SMS.SMSTemplate();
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
        public bool Add(Model.SMS.SMSTemplateInfo entity, out string errorMsg, params object[] args)
        {
            // The out parameter stays null on success and also when the data layer simply returns
            // false, so callers cannot tell a declined insert apart by errorMsg.
            errorMsg = null;
            try
            {
                // Title uniqueness is checked through ExistsByName with no Shop_Code scope, unlike
                // contacts and categories; which rows it compares is decided by the data layer.
                // The check and the insert are separate calls, so two concurrent adds of the same
                // title can both pass.
                if (ExistsByName(entity.Title))
                {
                    // The message shows the title as given, unescaped.
                    errorMsg = "系统中已经存在名称为[" + entity.Title + "]的短信发送模板！";
                    return false;
                }
                // The data layer's result is returned as is.
                return sMSTemplateObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // Only ex.Message is kept in the new exception; the original exception type and
                // stack trace are not carried on.
                throw new Exception("Core.SMSTemplate.SMSTemplate.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="rID">编号</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">其他参数</param>
        /// <returns>成功返回True,失败返回False或抛出异常信息</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // A template is deleted by RID with no business check first.
                return sMSTemplateObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplate.SMSTemplate.Delete(...):" + ex.Message);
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
        public bool Update(Model.SMS.SMSTemplateInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The && short-circuits, so ExistsByName runs only when the title changed:
                // renaming "A" to "B" checks "B", while saving "A" with oldName "A" skips the
                // check and cannot collide with itself. The != is an ordinal, case-sensitive
                // comparison, so "a" against "A" counts as a change and triggers the lookup.
                if (entity.Title != oldName && ExistsByName(entity.Title))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Title + "]的短信发送模板！";
                    return false;
                }
                return sMSTemplateObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplate.SMSTemplate.Update(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="key">关键字</param>
        /// <param name="value">值</param>
        /// <returns></returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // key and value go to the data layer unchecked; no rule on allowed status values
                // is applied here.
                return sMSTemplateObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplate.SMSTemplate.UpdateStatus(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 判断ID是否已经存在
        /// </summary>
        /// <param name="rID">编号</param>
        /// <returns>存在返回True,否则返回False</returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                return sMSTemplateObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplate.SMSTemplate.ExistsByID(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 判断名称是否已经存在
        /// </summary>
        /// <param name="title">标题</param>
        /// <returns>存在返回True,否则返回False</returns>
        public bool ExistsByName(string title)
        {
            try
            {
                return sMSTemplateObj.ExistsByName(title);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplate.SMSTemplate.ExistsByName(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取实体对象
        /// </summary>
        /// <param name="rID">编号</param>
        /// <returns>返回实体对象</returns>
        public Model.SMS.SMSTemplateInfo GetEntity(int rID)
        {
            try
            {
                return sMSTemplateObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplate.SMSTemplate.GetEntity(...):" + ex.Message);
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
                // sqlFilter and orderBy are raw SQL fragments passed straight through, so callers
                // must escape any values they embed.
                return sMSTemplateObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplate.SMSTemplate.GetDataList(...):" + ex.Message);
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
                // Paging rules, including the meaning of each currPage value, belong entirely to
                // the data layer.
                return sMSTemplateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplate.SMSTemplate.GetDataList(...):" + ex.Message);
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
                return sMSTemplateObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplate.SMSTemplate.GetDataListCnt(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取实体对象列表
        /// </summary>
        /// <param name="sqlCondition">查询条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>返回实体对象列表</returns>
        public List<Model.SMS.SMSTemplateInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtbl = sMSTemplateObj.GetDataList(sqlCondition, orderBy);
                // Errors raised while converting rows are also caught here and carry the GetList
                // prefix.
                return ConvertDataTableToEntityList(dtbl);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplate.SMSTemplate.GetList(...):" + ex.Message);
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
        public List<Model.SMS.SMSTemplateInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtbl = sMSTemplateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtbl);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplate.SMSTemplate.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 将DataTable转换为实体对象列表
        /// </summary>
        /// <param name="dtb">DataTable对象</param>
        /// <returns>返回实体对象列表</returns>
        private List<Model.SMS.SMSTemplateInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table yields an empty list; a null table throws on dtb.Rows and is wrapped
            // by the calling GetList.
            List<Model.SMS.SMSTemplateInfo> entityList = new List<Model.SMS.SMSTemplateInfo>();
            Model.SMS.SMSTemplateInfo entity = null;
            // Each row is read by column name, so the query must return all ten columns read
            // below, including Shop_Name and Operator_Name; a missing column throws
            // ArgumentException and fails the whole list.
            for (int index = 0; index < dtb.Rows.Count; index++)
            {
                entity = new Model.SMS.SMSTemplateInfo();
                DataRow dr = dtb.Rows[index];
                // A DBNull column is skipped and leaves the property at its default value, so a
                // null RID reads as 0.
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
                if (dr["Title"] != DBNull.Value)
                {
                    entity.Title = dr["Title"].ToString();
                }
                if (dr["Category_Code"] != DBNull.Value)
                {
                    entity.Category_Code = dr["Category_Code"].ToString();
                }
                if (dr["Content"] != DBNull.Value)
                {
                    entity.Content = dr["Content"].ToString();
                }
                if (dr["Create_Date"] != DBNull.Value)
                {
                    // A DateTime value is passed through; a string value would be parsed with the
                    // current culture.
                    entity.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
                }
                if (dr["Operator_Code"] != DBNull.Value)
                {
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                }
                if (dr["Operator_Name"] != DBNull.Value)
                {
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                }
                if (dr["Status"] != DBNull.Value)
                {
                    entity.Status = dr["Status"].ToString();
                }
                // One entity is added per row, in the table's row order, so the data layer's
                // orderBy carries through to the list.
                entityList.Add(entity);
            }
            return entityList;
        }
        #endregion
    }
}
