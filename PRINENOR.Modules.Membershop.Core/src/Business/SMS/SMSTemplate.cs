/*
 * Wraps a data-access object for SMS template records. Each public method forwards its arguments
 * to the instance made in the constructor. On any exception it throws a new Exception holding only
 * the caught message, behind a prefix of CODE_PATH and the method name. Unlike the contact and
 * category classes, no method here builds a filter or runs a duplicate check, so every write
 * returns exactly the data-access result. The GetList overloads fetch a DataTable through the same
 * calls as GetDataList and map it with ConvertDataTableToEntityList. That mapper copies ten
 * columns and leaves a property unset when its column is DBNull.
 */
using System;
using System.Collections.Generic;
using System.Data;


using PRINENOR.Modules.Membershop.Core.Models.SMS;
using PRINENOR.Modules.Membershop.Core.DataAccess.SMS;


namespace PRINENOR.Modules.Membershop.Core.Business.SMS
{
    /// <summary>
    /// 短信模板
    /// </summary>	
   public class SMSTemplate
    {
        /// <summary>
        /// With the method name appended, the prefix reads Core.SMSTemplate.SMSTemplate.Add(...):
        /// followed by the caught message.
        /// </summary>
        private const string CODE_PATH = "Core.SMSTemplate.";
        /// <summary>
        /// Set once in the constructor and used by every method. It is the only instance state the
        /// class holds.
        /// </summary>
        private DataAccess.SMS.SMSTemplate sMSTemplateObj;
        public SMSTemplate()
		{
             // Each SMSTemplate object owns its own data-access instance, and nothing shares it
             // across objects.
             sMSTemplateObj = new DataAccess.SMS.SMSTemplate();
		}

        #region 对象管理相关方法
        /// <summary>
        /// 添加新记录
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Add(SMSTemplateInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg is null on every path of this method, so a false from the insert comes back
            // with no message.
            errorMsg = null;
            try
            {
                
                // No Title uniqueness check runs before the insert. ExistsByName answers that
                // question separately.
                return sMSTemplateObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // The new Exception keeps only ex.Message. The caught exception's type and stack
                // trace are not attached to it.
                throw new Exception(CODE_PATH + "SMSTemplate.Add(...):" + ex.Message);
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
                // Deletes by RID with no existence check here, and the boolean is the data-access
                // result.
                return sMSTemplateObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.Delete(...):" + ex.Message);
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
        public bool Update(SMSTemplateInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The entity is written as given, with no name check here, unlike
                // SMSTelBookContactCategory.Update, which first rejects a changed name already in
                // use.
                return sMSTemplateObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.Update(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 更新状态属性值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // key and value are forwarded as plain strings with no validation. Which record
                // key selects, and which values count as valid, is settled by the data-access
                // UpdateStatus.
                return sMSTemplateObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.UpdateStatus(...):" + ex.Message);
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
                return sMSTemplateObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.ExistsByID(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 判断数据库中是否已经存在指定名称标识的记录
        /// </summary>
        /// <param name="title"></param>        
        public bool ExistsByName(string title)
        {
            try
            {
                // Matches on title alone, with no Shop_Code scope in this call.
                return sMSTemplateObj.ExistsByName(title);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.ExistsByName(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据主键，获取记录
        /// </summary>
        /// <param name="rID"></param>
        public SMSTemplateInfo GetEntity(int rID)
        {
            try
            {
                // What comes back for an RID with no record is decided by the data-access
                // GetEntity.
                return sMSTemplateObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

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
                // Filter and ordering text go through as written. Quoted values inside them must
                // already have doubled single quotes.
                return sMSTemplateObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + ex.Message);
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
                // Page number and size are forwarded unchanged to the data-access paging overload.
                return sMSTemplateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + ex.Message);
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
                // Counts with the same filter text that GetDataList would apply, so it can be used
                // to size paging.
                return sMSTemplateObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件获取列表
        /// </summary>
        /// <param name="sqlCondition">查询条件子字符串</param>
        /// <param name="orderBy">排序条件子字符串</param>
        public List<SMSTemplateInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = sMSTemplateObj.GetDataList(sqlCondition, orderBy);
                // Same query as GetDataList(sqlFilter, orderBy), after which each row becomes one
                // SMSTemplateInfo.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据查询条件获取指定页码处的列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页包含的记录数量</param>
        /// <param name="sqlFilter">查询条件子字符串</param>
        /// <param name="orderBy">排序条件子字符串</param>
        public List<SMSTemplateInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = sMSTemplateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // Only the rows of the requested page are mapped.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据集记录转成实体对象列表
        /// </summary>
        /// <returns></returns>
        private List<SMSTemplateInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<SMSTemplateInfo> list = new List<SMSTemplateInfo>();
            SMSTemplateInfo entity = null;
            // Rows are read in table order, so the list follows the orderBy given to the query. An
            // empty table gives an empty list.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new SMSTemplateInfo();
                DataRow dr = dtb.Rows[i];
                // Each of the ten columns must exist in the table. Otherwise the DataRow indexer
                // throws ArgumentException, which GetList wraps.
                if (dr["RID"] != DBNull.Value)
                {
                    // Convert.ToInt32 throws OverflowException for a stored value outside int
                    // range, such as 3000000000.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["Shop_Code"] != DBNull.Value )
                {
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                }
                if (dr["Shop_Name"] != DBNull.Value )
                {
                    entity.Shop_Name = dr["Shop_Name"].ToString();
                }
                if (dr["Title"] != DBNull.Value)
                {
                    entity.Title = dr["Title"].ToString();
                }
                if (dr["Category_Code"] != DBNull.Value )
                {
                    entity.Category_Code = dr["Category_Code"].ToString();
                }
                if (dr["Content"] != DBNull.Value )
                {
                    entity.Content = dr["Content"].ToString();
                }
                if (dr["Create_Date"] != DBNull.Value)
                {
                    // A DateTime column value passes through Convert.ToDateTime as is. A string
                    // value is parsed with the current culture, so text like 03/04/2020 can give
                    // different dates under different cultures.
                    entity.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
                }
                if (dr["Operator_Code"] != DBNull.Value )
                {
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                }
                if (dr["Operator_Name"] != DBNull.Value )
                {
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                }
                if (dr["Status"] != DBNull.Value )
                {
                    entity.Status = dr["Status"].ToString();
                }
                list.Add(entity);
            }
            return list;
        }
        #endregion
   }
}
