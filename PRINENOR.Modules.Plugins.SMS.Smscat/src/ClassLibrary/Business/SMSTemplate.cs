/*
 * A business layer over the Smscat DataAccess.SMSTemplate for rows of SMS notification templates
 * keyed by Template_Key. Each public method forwards to the one DataAccess instance built in the
 * constructor. On failure it rethrows a new Exception that adds "Core.SMSTemplate." and the method
 * name in front of the lower layer's already prefixed message. The GetList overloads fetch a
 * DataTable the same way GetDataList does and turn each row into an SMSTemplateInfo through
 * ConvertDataTableToEntityList. The errorMsg out parameters are set to null before any work, so
 * failures show up as false or as exceptions, never in errorMsg.
 */
namespace PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.Business
{
	using System;
	using System.Data;
	using System.Collections.Generic;
	
	using PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.Model;
	using PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.DataAccess;

	/// <summary>
	/// 短信模板  业务管理类
	/// </summary>
	public class SMSTemplate
	{
        #region  定义变量
        /// <summary>
        /// Because both layers prefix, a failed GetEntity reaches callers as
        /// "Core.SMSTemplate.SMSTemplate.GetEntity(...):DAL.SMSTemplate.SMSTemplate.GetEntity(...):"
        /// followed by the database message.
        /// </summary>
        private const string CODE_PATH = "Core.SMSTemplate.";
        /// <summary>
        /// Created in the constructor and used by every method below.
        /// </summary>
        private DataAccess.SMSTemplate sMSTemplateObj = null;
        #endregion
        #region 初始化定义
        /// <summary>
        /// 构造方法
        /// </summary>
        public SMSTemplate()
		{
            #region 初始化变量
            sMSTemplateObj = new DataAccess.SMSTemplate();
            #endregion
		}
        #endregion

        #region 基本方法：Add(添加)、Delete(删除)、Update(更新)


        /// <summary>
		/// 添加
		/// </summary>
		/// <param name="entity">实体对象</param> 
		/// <param name="errorMsg">错误信息</param> 
		/// <param name="args">可变参数</param> 
		/// <returns>返回true时为添加成功，false为添加失败，错误原因请检查返回参数errorMsg</returns> 
		public bool Add(Model.SMSTemplateInfo entity, out string errorMsg, params object[] args)
		{
			// An out parameter must be assigned on every path that returns, and here it stays null
			// even when Insert returns false.
			errorMsg = null;
			try 
			{
                // false means no row was inserted; database errors arrive as exceptions and are
                // wrapped below.
                return sMSTemplateObj.Insert(entity);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplate.Add(...):" + ex.Message);
			}
		}


		/// <summary>
		/// 删除
		/// </summary>
		/// <param name="template_Key">唯一约束</param> 
		/// <param name="errorMsg">错误信息</param> 
		/// <param name="args">可变参数</param> 
		/// <returns>返回true时为删除成功，false为删除失败，错误原因请检查返回参数errorMsg</returns> 
		public bool Delete(string template_Key, out string errorMsg, params object[] args)
		{
			errorMsg = null;
			try
			{
                // Returns false when no row has that key.
                return sMSTemplateObj.Delete(template_Key);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "SMSTemplate.Delete(...):" + ex.Message);
			}
		}


		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="entity">实体对象</param> 
		/// <param name="oldName">原名字</param> 
		/// <param name="errorMsg">错误信息</param> 
		/// <param name="args">可变参数</param> 
		/// <returns>返回true时为更新成功，false为添加失败，错误原因请检查返回参数errorMsg</returns> 
		public bool Update(Model.SMSTemplateInfo entity, string oldName, out string errorMsg, params object[] args)
		{
			errorMsg = null;
			try
			{
				// The row is found by the entity's Template_Key, so the key cannot be renamed
				// through this method.
				return sMSTemplateObj.Update(entity);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplate.Update(...):" + ex.Message);
			}
        }

		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="templateKey"></param> 
		/// <param name="templateValue"></param> 
		/// <param name="templateID"></param> 
		/// <returns>返回true时为更新成功，false为添加失败，错误原因请检查返回参数errorMsg</returns> 
		public bool UpdateTemplate(string templateKey, string templateValue, string templateID)
		{
			try
			{
                // Only Template_Key and Template_Value are set, yet the shared UPDATE statement
                // also writes Template_Desc from the entity, so the description is written with
                // whatever this new entity holds.
                Model.SMSTemplateInfo entity = new Model.SMSTemplateInfo
                {
                    Template_Key = templateKey,
                    Template_Value = templateValue
                };
                return sMSTemplateObj.Update(entity);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplate.Update(...):" + ex.Message);
			}
        }
        #endregion

        #region 扩展方法：ExistsByID(按ID检查是否重名)、GetEntity(获得实体)、GetDataList(获得DataTable)、GetList(获得集合)

        /// <summary>
		/// 按ID检查是否重名
		/// </summary>
		/// <param name="template_Key">唯一约束</param> 
		/// <returns>布尔值</returns> 
		public bool ExistsByID(string template_Key)
		{
			try
			{
                // True when the key matches at least one row.
                return sMSTemplateObj.ExistsByID(template_Key);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "SMSTemplate.ExistsByID(...):" + ex.Message);
			}
		}


		/// <summary>
		/// 获得实体
		/// </summary>
		/// <param name="template_Key">唯一约束</param> 
		/// <returns>返回实体对象</returns> 
        public Model.SMSTemplateInfo GetEntity(string template_Key)
		{
			try
			{
                // A missing key yields a blank entity rather than null, because the DataAccess
                // layer creates the object before querying.
                return sMSTemplateObj.GetEntity(template_Key);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "SMSTemplate.GetEntity(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 获得全部数据列表
		/// </summary>
		/// <param name="sqlFilter">SQL查询过滤条件</param> 
		/// <param name="orderBy">排序条件</param> 
		/// <returns>DataTable</returns> 
        public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			try
			{
                // The filter must not start with WHERE or AND, since the DataAccess layer adds
                // "WHERE 1=1 AND" itself and throws otherwise.
                return sMSTemplateObj.GetDataList(sqlFilter, orderBy);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + ex.Message);
			}
		}


        /// <summary>
        /// 获得分页数据列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">SQL查询过滤条件</param> 
        /// <param name="orderBy">排序条件</param> 
        /// <returns>DataTable</returns> 
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging is done by the DataAccess layer's stored procedure; currPage and pageSize
                // are passed through unchanged.
                return sMSTemplateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获得数据数量
        /// </summary>
        /// <param name="sqlFilter">SQL查询过滤条件</param> 
        /// <returns>Int</returns> 
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The count wraps the filter as a plain WHERE condition, so the same filter string
                // given to GetDataList counts the same rows.
                return sMSTemplateObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataListCnt(...):" + ex.Message);
            }
        }


		/// <summary>
		/// 获得实体列表
		/// </summary>
		/// <param name="sqlFilter">SQL查询过滤条件</param> 
		/// <param name="orderBy">排序条件</param> 
		/// <returns>泛型列表</returns> 
        public List<Model.SMSTemplateInfo> GetList(string sqlFilter, string orderBy)
		{
			try
			{
                // Reuses the unpaged query, so the same filter rules apply; an empty result gives
                // an empty list, not null.
                DataTable dtb = sMSTemplateObj.GetDataList(sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "SMSTemplate.GetList(...):" + ex.Message);
			}
		}

        /// <summary>
        /// 获得分页数据列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">SQL查询过滤条件</param> 
        /// <param name="orderBy">排序条件</param> 
        /// <returns>泛型列表</returns> 
        public List<Model.SMSTemplateInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = sMSTemplateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetList(...):" + ex.Message);
            }
        }
		#endregion

		#region 私有函数

		/// <summary>
		/// 转换一个DataTable为实体DataTable
		/// </summary>
		/// <param name="dtb">DataTable</param> 
		/// <returns>实体集合</returns>
        private List<Model.SMSTemplateInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<Model.SMSTemplateInfo> entityList = new List<Model.SMSTemplateInfo>();
			Model.SMSTemplateInfo entity = null;
            // One new entity is built per row, in table order.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new Model.SMSTemplateInfo();
                DataRow dr = dtb.Rows[i];
                // A DBNull column is skipped and leaves the property at its default, unlike
                // DataAccess.GetEntity, which turns NULL into an empty string. The table must
                // contain all three columns, or the DataRow indexer throws.
                if (dr["Template_Key"] != System.DBNull.Value)
                {
                    entity.Template_Key = dr["Template_Key"].ToString();
                }
                if (dr["Template_Value"] != System.DBNull.Value)
                {
                    entity.Template_Value = dr["Template_Value"].ToString();
                }
                if (dr["Template_Desc"] != System.DBNull.Value)
                {
                    entity.Template_Desc = dr["Template_Desc"].ToString();
                }
                entityList.Add(entity);
            }
            return entityList;
        }
        #endregion
	}
}
