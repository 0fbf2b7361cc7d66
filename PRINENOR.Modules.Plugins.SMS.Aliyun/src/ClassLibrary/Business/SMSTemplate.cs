/*
 * Business layer for SMS template records. Each public method forwards to one
 * DataAccess.SMSTemplate instance, created in the constructor and shared by every call on this
 * object. Any exception is wrapped in a new Exception whose message is CODE_PATH, the class and
 * method name, and the inner message, so failures reach callers as exceptions rather than as
 * return values. The list methods fetch a DataTable and turn it into SMSTemplateInfo objects
 * through ConvertDataTableToEntityList; the other methods return the data layer's result
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.Models;

namespace PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.Business
{
    public class SMSTemplate
    {
        /// <summary>
        /// Prefix of every wrapped error message; for a failing Add the text becomes
        /// "Core.SMSTemplate.SMSTemplate.Add(...):" followed by the inner exception's message.
        /// </summary>
        private const string CODE_PATH = "Core.SMSTemplate.";

        /// <summary>
        /// Created once per business object, so all calls on one instance go through the same data
        /// access object.
        /// </summary>
        private DataAccess.SMSTemplate sMSTemplateObj;

        public SMSTemplate()
        {
            sMSTemplateObj = new DataAccess.SMSTemplate();
        }
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="entity">对象实体</param>
        /// <param name="errorMsg">执行错误时返回错误信息;如果执行正确,则返回null</param>
        /// <param name="args">参数列表(可选)</param>
        /// <returns>true:保存成功;false:保存不成功</returns>
        public bool Add(SMSTemplateInfo entity, out string errorMsg,params object[] args)
        {
            // errorMsg is cleared here and not assigned again in this method; a failure leaves
            // through the throw below, not through a false return with a message.
            errorMsg = null;

            try
            {
                return this.sMSTemplateObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // Only the inner message is kept in the new exception; its type and stack trace
                // are not carried along.
                throw new Exception(CODE_PATH + "SMSTemplate.Add(...):" + ex.Message);
            }
        }
		/// <summary>
		/// 删除
		/// </summary>
		/// <param name="template_Key">template_Key</param>
		/// <param name="errorMsg">执行错误时返回错误信息;如果执行正确,则返回null</param>
		/// <param name="args">参数列表(可选)</param>
		/// <returns>true:删除成功;false:删除失败</returns>
		public bool Delete(string template_Key, out string errorMsg,params object[] args)
		{
			errorMsg = null;

            try
            {
				// The key alone is passed to the data layer, and the true or false result comes
				// straight from DataAccess.SMSTemplate.Delete.
				return this.sMSTemplateObj.Delete(template_Key);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.Delete(...):" + ex.Message);
            }
		}
        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="entity">对象实体</param>
        /// <param name="oldName">旧数据的名称</param>
        /// <param name="errorMsg">执行错误时返回错误信息;如果执行正确,则返回null</param>
        /// <param name="args">参数列表(可选)</param>
        /// <returns>true:保存成功;false:保存不成功</returns>
        public bool Update(SMSTemplateInfo entity, string oldName, out string errorMsg,params object[] args)
        {
            errorMsg = null;

            try
            {
                return this.sMSTemplateObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.Update(...):" + ex.Message);
            }
        }
		/// <summary>
		/// 编辑(预定义的平台模板)
		/// </summary>
		/// <param name="templateKey">模板的唯一Key值</param>
		/// <param name="templateValue">模板的唯一Key值的值</param>
		/// <param name="templateID">模板ID</param>
		/// <returns></returns>
		public bool UpdateTemplate(string templateKey, string templateValue, string templateID)
		{
			try
			{
				// Only key, value and ID are set, so Template_Desc stays unassigned and its getter
				// reports an empty string to the same data layer Update that Update(entity, ...)
				// uses.
				SMSTemplateInfo entity = new SMSTemplateInfo()
				{
					Template_Key = templateKey,
					Template_Value = templateValue,
					Template_ID = templateID
				};

				return this.sMSTemplateObj.Update(entity);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplate.Update(...):" + ex.Message);
			}
		}
        /// <summary>
        /// 编号是否存在
        /// </summary>
        /// <param name="template_Key">template_Key</param>
        /// <returns>true:存在;false:不存在</returns>
        public bool ExistsByID(string template_Key)
        {
            try
            {
                // Asks the data layer whether a row with this template key exists; the answer is
                // returned as is, and only failures are wrapped.
                return this.sMSTemplateObj.ExistsByID(template_Key);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.ExistsByID(...):" + ex.Message);
            }
        }
		/// <summary>
		/// 根据template_Key 值,获取对象实体信息
		/// </summary>
		/// <param name="template_Key">template_Key</param>
		public SMSTemplateInfo GetEntity(string template_Key)
		{
            try
            {
				// Passes through the data layer's entity for this key unchanged; no further check
				// is made here on the result.
				return this.sMSTemplateObj.GetEntity(template_Key);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetEntity(...):" + ex.Message);
            }
		}
        /// <summary>
        /// 根据搜索条件，获取查询后的DataTable数据集
        /// </summary>
        /// <param name="sqlFilter">sqlFilter</param>
        /// <param name="orderBy">orderBy</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are forwarded as given, so their format is whatever
                // DataAccess.SMSTemplate.GetDataList expects.
                return this.sMSTemplateObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取指定页的数据列表
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging arguments go to the data layer unchanged; how currPage is counted is
                // decided there.
                return this.sMSTemplateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据搜索条件，获取符合条件的数据数量
        /// </summary>
        /// <param name="sqlFilter">sqlFilter</param>
        /// <returns>int</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Takes only the filter and no ordering, because a count does not depend on row
                // order.
                return this.sMSTemplateObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataListCnt(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据搜索条件，获取查询后的实体集合
        /// </summary>
        /// <param name="sqlFilter">sqlFilter</param>
        /// <param name="orderBy">orderBy</param>
        /// <returns>List(SMSTemplateInfo)</returns>
        public List<SMSTemplateInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                // Calls the data layer directly rather than this class's GetDataList, so a failure
                // is labelled GetList(...) in the wrapped message, not GetDataList(...).
                DataTable dtb = sMSTemplateObj.GetDataList(sqlFilter, orderBy);

                List<SMSTemplateInfo> entityList = ConvertDataTableToEntityList(dtb);
                    
                return entityList;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取指定页的列表
        /// </summary>
        public List<SMSTemplateInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Same conversion as the unpaged overload; the list holds only the rows the data
                // layer returned for this page.
                DataTable dtb = sMSTemplateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                List<SMSTemplateInfo> entityList = ConvertDataTableToEntityList(dtb);
                
                return entityList;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetList(...):" + ex.Message);
            }
        }
		/// <summary>
		/// 将DataTable转换成实体集合
		/// </summary>
		private List<SMSTemplateInfo> ConvertDataTableToEntityList(DataTable dtb)
		{
			// The list is created before the loop, so a table with no rows gives an empty list and
			// never null; a null table throws, and the calling GetList wraps that.
			List<SMSTemplateInfo> entityList = new List<SMSTemplateInfo>();
			SMSTemplateInfo entity = null;

			for (int i = 0; i < dtb.Rows.Count; i++)
			{
				entity = new SMSTemplateInfo();
				DataRow row = dtb.Rows[i];
				
				// Columns are read by name, so the table must contain Template_Key,
				// Template_Value, Template_Desc and Template_ID, or the DataRow indexer throws. A
				// DBNull value leaves the property unassigned, which its getter reports as an
				// empty string; for example, a row whose Template_Desc is null gives an entity
				// whose Template_Desc reads "".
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

                entityList.Add(entity);
			}

			return entityList;
		}
	}
}
