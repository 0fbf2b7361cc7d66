/*
 * Wraps the data-access SMSTemplate class for callers that work with SMSTemplateInfo objects. Each
 * public method forwards to one call on the sMSTemplateObj created in the constructor and returns
 * that result unchanged. Any exception is rethrown as a new Exception whose message is CODE_PATH,
 * the method name and the inner message. A failed Add therefore reads
 * "Core.SMSTemplate.SMSTemplate.Add(...):DAL.SMSTemplate.SMSTemplate.Insert(...):...", carrying
 * both layers' prefixes. The two GetList overloads fetch the same DataTable as GetDataList and
 * turn its rows into entities through ConvertDataTableToEntityList.
 */
#region Imports
using System;
using System;
using System.Data;
using System.Collections.Generic;

using PRINENOR.FX.Core;
using PRINENOR.Utils;


using PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.Model;
using PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.DataAccess;
#endregion
namespace PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.Business
{
    public class SMSTemplate
    {
        #region 构造方法和属性
        /// <summary>
        /// Prefix for the messages of rethrown exceptions; each catch appends the class and method
        /// name after it.
        /// </summary>
        private const string CODE_PATH = "Core.SMSTemplate.";
        /// <summary>
        /// Owned by this instance: each business object works through its own data-access object,
        /// which builds its SQL text with the table prefix when it is constructed.
        /// </summary>
        private PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.DataAccess.SMSTemplate sMSTemplateObj;
        public SMSTemplate()
        {
            // Created here so every method below can use sMSTemplateObj without a null check.
            sMSTemplateObj = new PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.DataAccess.SMSTemplate();
        }
        #endregion

        #region 操作方法

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="errorMsg">错误消息</param>
        /// <param name="args">扩展参数</param>
        /// <returns></returns>
        public bool Add(SMSTemplateInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg is null on every return; failures reach the caller as exceptions, not
            // through this out value.
            errorMsg = null;
            try
            {
                // True only when the INSERT reports at least one affected row.
                return sMSTemplateObj.Insert(entity);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.Add(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据对象Key删除对象
        /// </summary>
        /// <param name="template_Key">模板ID</param>
        /// <param name="errorMsg">错误消息</param>
        /// <param name="args">扩展参数</param>
        /// <returns></returns>
        public bool Delete(string template_Key, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // False when no row had this key, so deleting an unknown key returns false rather
                // than throwing.
                return sMSTemplateObj.Delete(template_Key);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.Delete(...):" + e.Message);
            }
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="errorMsg">错误消息</param>
        /// <param name="args">扩展参数</param>
        /// <param name="oldName">原始名称</param>
        /// <returns></returns>
        public bool Update(SMSTemplateInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Only entity is passed on; the row to change is chosen by entity.Template_Key, so
                // the key itself cannot be changed through this method.
                return sMSTemplateObj.Update(entity);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.Update(...):" + e.Message);
            }
        }

        /// <summary>
        /// 修改模板
        /// </summary>
        /// <param name="templateKey">模板key</param>
        /// <param name="templateValue">模板Value</param>
        /// <param name="templateID">服务端ID</param>
        /// <returns>布尔值</returns>
        public bool UpdateTemplate(string templateKey, string templateValue, string templateID)
        {
            try
            {
                // Template_Desc is not set on this entity, yet the UPDATE assigns all four
                // columns, so the stored description is replaced with whatever the new entity
                // holds by default.
                SMSTemplateInfo entity = new SMSTemplateInfo()
                {
                    Template_Key = templateKey,
                    Template_Value = templateValue,
                    Template_ID = templateID
                };
                return sMSTemplateObj.Update(entity);
            }
            catch (Exception e)
            {
                // The message names Update(...), so errors from Update and UpdateTemplate carry
                // the same text prefix.
                throw new Exception(CODE_PATH + "SMSTemplate.Update(...):" + e.Message);
            }

        }
        /// <summary>
        /// 验证对象是否存在
        /// </summary>
        /// <param name="template_Key">模板ID</param>
        /// <returns></returns>
        public bool ExistsByID(string template_Key)
        {
            try
            {
                // True when the key query returns at least one row.
                return sMSTemplateObj.ExistsByID(template_Key);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.ExistsByID(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据对象Key获取对象实例
        /// </summary>
        /// <param name="template_Key">模板ID</param>
        /// <returns></returns>
        public SMSTemplateInfo GetEntity(string template_Key)
        {
            try
            {
                // When no row matches, this is a new SMSTemplateInfo with nothing read into it,
                // not null; NULL columns arrive as empty strings.
                return sMSTemplateObj.GetEntity(template_Key);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetEntity(...):" + e.Message);
            }
        }


        /// <summary>
        /// 获取对象数据列表
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter is a bare SQL condition and orderBy a column list; a filter starting
                // with WHERE or AND makes the data layer throw.
                return sMSTemplateObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取带分页的数据列表
        /// </summary>
        /// <param name="currPage">当前页数</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging is done by a stored procedure; currPage and pageSize are passed through
                // without checks.
                return sMSTemplateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取数据列表总数
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The filter rules match GetDataList, so the same sqlFilter counts exactly the
                // rows that the unpaged call returns.
                return sMSTemplateObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataListCnt(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取业务对象列表("array")
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
        public List<SMSTemplateInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                // Reuses the unpaged data query, then maps each row to one entity in table order.
                DataTable dtb = sMSTemplateObj.GetDataList(sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取带分页的业务对象列表("array")
        /// </summary>
        /// <param name="currPage">当前页数</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
        public List<SMSTemplateInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Converts whatever rows the paging procedure returns for this page.
                DataTable dtb = sMSTemplateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetList(...):" + e.Message);
            }
        }

        #region DataTable转换业务对象列表
        /// <summary>
        /// DataTable转换业务对象列表
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<SMSTemplateInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table yields an empty list, never null.
            List<SMSTemplateInfo> list = new List<SMSTemplateInfo>();
            SMSTemplateInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                // A fresh entity per row; reusing one object would make every list entry the same
                // instance holding the last row.
                entity = new SMSTemplateInfo();
                DataRow dtr = dtb.Rows[i];
                // DBNull columns are skipped, leaving that property at its default instead of the
                // empty string GetEntity gives. Each named column must exist in the table, or the
                // DataRow indexer throws and GetList wraps the error.
                if (dtr["Template_Key"] != DBNull.Value)
                {
                    entity.Template_Key = dtr["Template_Key"].ToString();
                }
                if (dtr["Template_Value"] != DBNull.Value)
                {
                    entity.Template_Value = dtr["Template_Value"].ToString();
                }
                if (dtr["Template_Desc"] != DBNull.Value)
                {
                    entity.Template_Desc = dtr["Template_Desc"].ToString();
                }
                if (dtr["Template_ID"] != DBNull.Value)
                {
                    entity.Template_ID = dtr["Template_ID"].ToString();
                }
                list.Add(entity);
            }
            return list;
        }
        #endregion
        #endregion
    }
}
