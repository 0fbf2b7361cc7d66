/*
 * Business-layer wrapper around the SMS template category data-access object. Every public method
 * forwards to the single instance created in the constructor and turns any failure into a plain
 * Exception whose message starts with the method path. Add and Update first run a name-uniqueness
 * check and return false with errorMsg set instead of writing, and Add also assigns the next
 * zero-padded category code. Delete refuses while SMS templates still reference the category code.
 * The GetList overloads reuse the data-access queries and map each row to an entity through
 * ConvertDataTableToEntityList.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PRINENOR.Modules.ObneVel.Core.Business.SMS
{
    public class SMSTemplateCategory
    {
        #region 常量
        /// <summary>
        /// 代码路径
        /// </summary>
        private const string CODE_PATH = "Core.SMSTemplateCategory.";
        /// <summary>
        /// 短信模板分类数据对象
        /// </summary>
        private DataAccess.SMS.SMSTemplateCategory SMSTemplateCategoryObj = null;
        #endregion
        #region 构造函数
        public SMSTemplateCategory()
        {
            // This object is the only state the class holds, and every method except Delete's
            // template check and EscapeSqlValue goes through it.
            SMSTemplateCategoryObj = new DataAccess.SMS.SMSTemplateCategory();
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
        public bool Add(Model.SMS.SMSTemplateCategoryInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg is set only when the duplicate-name rule rejects the entity; a false result
            // from Insert itself leaves it null.
            errorMsg = null;
            try
            {
                // Counts categories that have the same name under either shop code '000' or the
                // entity's own shop, so a name used in either scope blocks the insert. Both values
                // are quote-escaped because they are spliced into a literal SQL filter, e.g. a
                // name A'B is written as 'A''B'.
                if (GetDataListCnt("(Shop_Code='000' OR Shop_Code='" + EscapeSqlValue(entity.Shop_Code) + "') AND Category_Name='" + EscapeSqlValue(entity.Category_Name) + "'") > 0)
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Category_Name + "]的分类！";
                    return false;
                }
                //获取最大编码
                string maxCode = DBUtils.GetMaxValue(Config.DBConfig.Tb_Prefix + "SMS_TemplateCategory_Dict", "Category_Code", true).ToString();
                // Whatever GetMaxValue returns is turned into text and left-padded with zeros to
                // five characters: 12 becomes "00012", while a value already five or more
                // characters long passes through unchanged.
                maxCode = maxCode.PadLeft(5, '0');   //补齐5位
                // Any Category_Code the caller supplied is overwritten here, and this happens only
                // after the duplicate check has passed.
                entity.Category_Code = maxCode;
                return SMSTemplateCategoryObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // Only the inner message is carried over; the original exception type and stack
                // trace are not attached to the new exception.
                throw new Exception("Core.SMSTemplateCategory.SMSTemplateCategory.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="category_Code">分类编码</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">其他参数</param>
        /// <returns>成功返回True,失败返回False或抛出异常信息</returns>
        public bool Delete(string category_Code, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            // The template count runs before the delete, so a category that still has templates is
            // never removed. A fresh SMSTemplate business object performs the count, with the
            // escaped code spliced into the filter.
            try
            {
                //判断是否有对应的短信模板存在
                if (new SMSTemplate().GetDataListCnt("Category_Code='" + EscapeSqlValue(category_Code) + "'") > 0)
                {
                    errorMsg = "有隶属于该分类的短信模板，暂时不能删除！";
                    return false;
                }
                // Reached only when no template references the code; errorMsg stays null whether
                // or not the data-access delete succeeds.
                return SMSTemplateCategoryObj.Delete(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplateCategory.SMSTemplateCategory.Delete(...):" + ex.Message);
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
        public bool Update(Model.SMS.SMSTemplateCategoryInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The uniqueness check runs only when the name actually changed, so saving a
                // category under its current name never trips it. Unlike Add, it goes through
                // ExistsByName, which receives only the name and no shop code.
                if (entity.Category_Name != oldName && ExistsByName(entity.Category_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Category_Name + "]的分类！";
                    return false;
                }
                return SMSTemplateCategoryObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplateCategory.SMSTemplateCategory.Update(...):" + ex.Message);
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
                return SMSTemplateCategoryObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplateCategory.SMSTemplateCategory.UpdateStatus(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 判断ID是否已经存在
        /// </summary>
        /// <param name="category_Code">分类编码</param>
        /// <returns>存在返回True,否则返回False</returns>
        public bool ExistsByID(string category_Code)
        {
            try
            {
                return SMSTemplateCategoryObj.ExistsByID(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplateCategory.SMSTemplateCategory.ExistsByID(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 判断名称是否已经存在
        /// </summary>
        /// <param name="category_Name">分类名称</param>
        /// <returns>存在返回True,否则返回False</returns>
        public bool ExistsByName(string category_Name)
        {
            try
            {
                return SMSTemplateCategoryObj.ExistsByName(category_Name);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplateCategory.SMSTemplateCategory.ExistsByName(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取实体对象
        /// </summary>
        /// <param name="category_Code">分类编码</param>
        /// <returns>返回实体对象</returns>
        public Model.SMS.SMSTemplateCategoryInfo GetEntity(string category_Code)
        {
            try
            {
                return SMSTemplateCategoryObj.GetEntity(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplateCategory.SMSTemplateCategory.GetEntity(...):" + ex.Message);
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
                // sqlFilter and orderBy are handed unchanged to the data-access layer, so callers
                // must do any quote escaping themselves.
                return SMSTemplateCategoryObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplateCategory.SMSTemplateCategory.GetDataList(...):" + ex.Message);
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
                return SMSTemplateCategoryObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplateCategory.SMSTemplateCategory.GetDataList(...):" + ex.Message);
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
                // Add uses this as its duplicate check; it returns the number of category rows
                // that match the raw filter.
                return SMSTemplateCategoryObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplateCategory.SMSTemplateCategory.GetDataListCnt(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取实体对象列表
        /// </summary>
        /// <param name="sqlCondition">查询条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>返回实体对象列表</returns>
        public List<Model.SMS.SMSTemplateCategoryInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtbl = SMSTemplateCategoryObj.GetDataList(sqlCondition, orderBy);
                // Same query as GetDataList, after which each row is mapped to an entity; only
                // Category_Code, Category_Name and Status are copied.
                return ConvertDataTableToEntityList(dtbl);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplateCategory.SMSTemplateCategory.GetList(...):" + ex.Message);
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
        public List<Model.SMS.SMSTemplateCategoryInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtbl = SMSTemplateCategoryObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtbl);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.SMSTemplateCategory.SMSTemplateCategory.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 将DataTable转换为实体对象列表
        /// </summary>
        /// <param name="dtb">DataTable对象</param>
        /// <returns>返回实体对象列表</returns>
        private List<Model.SMS.SMSTemplateCategoryInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // A new entity is built for every row, so list items never share an instance. An empty
            // table returns an empty list, and a null table throws when the loop condition reads
            // Rows.
            List<Model.SMS.SMSTemplateCategoryInfo> entityList = new List<Model.SMS.SMSTemplateCategoryInfo>();
            Model.SMS.SMSTemplateCategoryInfo entity = null;
            for (int index = 0; index < dtb.Rows.Count; index++)
            {
                entity = new Model.SMS.SMSTemplateCategoryInfo();
                DataRow dr = dtb.Rows[index];
                // A DBNull column leaves the matching property at its default instead of setting
                // an empty string. A column missing from the table makes the DataRow indexer
                // throw.
                if (dr["Category_Code"] != DBNull.Value)
                {
                    entity.Category_Code = dr["Category_Code"].ToString();
                }
                if (dr["Category_Name"] != DBNull.Value)
                {
                    entity.Category_Name = dr["Category_Name"].ToString();
                }
                if (dr["Status"] != DBNull.Value)
                {
                    entity.Status = dr["Status"].ToString();
                }
                entityList.Add(entity);
            }
            return entityList;
        }
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string EscapeSqlValue(string value)
        {
            // Doubling each single quote keeps the value inside one SQL string literal, so A'B
            // becomes A''B. Null stays null, and concatenating null into a filter adds nothing,
            // which makes the comparison run against ''.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }
}
