/*
 * Business-layer wrapper for SMS template records: each public method forwards to one
 * DataAccess.SMSTemplate object that the constructor creates and that every call on the instance
 * shares. No validation is added here. The only extra work is rethrowing any failure as a new
 * Exception whose message joins CODE_PATH, a method tag and the original message. The GetList
 * overloads also turn the DataTable from the data layer into SMSTemplateInfo objects through
 * ConvertDataTableToEntityList. The errorMsg out parameters are always null, so callers learn of
 * failures only through exceptions.
 */
using System;
using System.Data;
using PRINENOR.Utils;
using System.Collections.Generic;
using PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary.Model;

namespace PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary.Business
{
    public class SMSTemplate
    {
        /// <summary>
        /// 代码路径名(消息消息打印用)
        /// </summary>
        const string CODE_PATH = "Core.SMSTemplate.";

        /// <summary>
        /// The link to the DataAccess SMSTemplateInfo table
        /// </summary>
        private DataAccess.SMSTemplate sMSTemplateObj;

        /// <summary>
        /// 构造器
        /// </summary>
        public SMSTemplate()
        {
            this.sMSTemplateObj = new DataAccess.SMSTemplate();
        }

        /// <summary>
        /// 新增一条记录
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="errorMsg">错误消息</param>
        /// <param name="args">其它参数</param>
        public bool Add(SMSTemplateInfo entity, out string errorMsg, params object[] args)
        {
            // Assigned before the try because an out parameter must be set on every path; it stays
            // null even when the insert fails, since failures throw.
            errorMsg = null;
            try
            {
                return this.sMSTemplateObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // Only the caught message text carries over, because the new Exception is built
                // without the caught one as its inner exception, so its type and stack trace are
                // not passed on.
                throw new Exception(CODE_PATH + "SMSTemplate.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一条记录
        /// </summary>
        /// <param name="template_Key">模版类型ID</param>
        /// <param name="errorMsg">错误消息</param>
        /// <param name="args">其它参数</param>
        public bool Delete(string template_Key, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                return this.sMSTemplateObj.Delete(template_Key);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新一条记录
        /// </summary>
        /// <param name="oldName">模版类型旧名称</param>
        /// <param name="entity">实体对象</param>
        /// <param name="errorMsg">错误消息</param>
        /// <param name="args">其它参数</param>
        public bool Update(SMSTemplateInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Only the entity reaches the data layer; oldName and args are not passed on.
                return this.sMSTemplateObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新信息
        /// </summary>
        public bool UpdateTemplate(string templateKey, string templateValue,string templateID)
        {
            try
            {
                // Template_Desc is left unset, so this entity's getter reports it as an empty
                // string.
                SMSTemplateInfo entity = new SMSTemplateInfo()
                {
                    Template_Key = templateKey,
                    Template_Value = templateValue,
                    Template_ID = templateID
                };
                return sMSTemplateObj.Update(entity);
            }
            catch (Exception ex)
            {
                // Uses the same Update(...) tag as Update, so the message alone does not show
                // which of the two failed.
                throw new Exception(CODE_PATH + "SMSTemplate.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 存在判断
        /// </summary>
        /// <param name="template_Key">模版类型ID</param>
        public bool ExistsByID(string template_Key)
        {
            try
            {
                return this.sMSTemplateObj.ExistsByID(template_Key);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得一个实体对象。
        /// </summary>
        /// <param name="template_Key">模版类型ID</param>
        public SMSTemplateInfo GetEntity(string template_Key)
        {
            try
            {

                return this.sMSTemplateObj.GetEntity(template_Key);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得列表数据集
        /// </summary>
        /// <param name="sqlFilter">过滤条件SQL表达式，不用输入where,如果输入，前面要加一个空格，如：" and ..."</param>
        /// <param name="orderBy">排序串，如："字段1,字段2 Desc,字段3 Asc"</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter goes on unchanged and must start with a space and a connective such as
                // " and ..."; orderBy is a column list like "Field1,Field2 Desc".
                return this.sMSTemplateObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得列表数据集(支持分布查询)
        /// </summary>
        /// <param name="currPage">当前页，分布的当前页位置（从1开始）</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="sqlFilter">过滤条件SQL表达式，不用输入where,如果输入，前面要加一个空格，如：" and ..."</param>
        /// <param name="orderBy">排序串，如："字段1,字段2 Desc,字段3 Asc"</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // currPage counts from 1; for example, currPage 3 with pageSize 20 asks for the
                // third page of 20 rows.
                return this.sMSTemplateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得数据的条数
        /// </summary>
        /// <param name="sqlFilter">过滤条件SQL表达式，不用输入where,如果输入，前面要加一个空格，如：" and ..."</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Takes the same sqlFilter rules as GetDataList, so a caller can pair the two for
                // paging, for example 45 rows at pageSize 20 makes 3 pages.
                return this.sMSTemplateObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得列表数据集
        /// </summary>
        /// <param name="sqlFilter">过滤条件SQL表达式</param>
        /// <param name="orderBy">排序串，如："字段1,字段2 Desc,字段3 Asc"</param>
        public List<SMSTemplateInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = this.sMSTemplateObj.GetDataList(sqlFilter, orderBy);
                // A null table makes the conversion throw, which the catch below rethrows with the
                // GetList tag.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得列表数据集(支持分布查询)
        /// </summary>
        /// <param name="currPage">当前页，分布的当前页位置（从1开始）</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="sqlFilter">过滤条件SQL表达式</param>
        /// <param name="orderBy">排序串，如："字段1,字段2 Desc,字段3 Asc"</param>
        public List<SMSTemplateInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = this.sMSTemplateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 转换数据集为实体对象集合
        /// </summary>
        /// <param name="dtb">数据集</param>
        private List<SMSTemplateInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<SMSTemplateInfo> list = new  List<SMSTemplateInfo>();
            SMSTemplateInfo entity = null;
            // An empty table yields an empty list, never null.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                // A new entity is made for each row, so list items never share state even though
                // the variable is reused.
                entity = new SMSTemplateInfo();
                DataRow row = dtb.Rows[i];

                // Every row must have all four columns or the indexer throws; a DBNull column
                // leaves the field null, which the getter then reports as an empty string.
                if (row["Template_Key"] != DBNull.Value)
                {
                    entity.Template_Key = row["Template_Key"].ToString();
                }
                if (row["Template_Value"] != DBNull.Value)
                {
                    entity.Template_Value = row["Template_Value"].ToString();
                }
                if (row["Template_Desc"] != DBNull.Value)
                {
                    entity.Template_Desc = row["Template_Desc"].ToString();
                }
                if (row["Template_ID"] != DBNull.Value)
                {
                    entity.Template_ID = row["Template_ID"].ToString();
                }
                list.Add(entity);
            }
            return list;
        }
    }
}
