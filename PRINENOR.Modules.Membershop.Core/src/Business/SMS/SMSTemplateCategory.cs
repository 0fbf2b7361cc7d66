/*
 * Adds business rules and error wrapping around the SMS template-category data-access object. Add
 * rejects a name already used within the entity's shop or shop '000', assigns the next category
 * code padded to four digits, and inserts the record. Delete refuses while any SMS template still
 * refers to the category. Update rejects a changed name that ExistsByName already finds. Rule
 * failures return false with errorMsg set, and every exception is rethrown as a new Exception
 * prefixed with CODE_PATH and the method name. EscapeSql doubles single quotes in values that are
 * pasted into filter strings.
 */
using System;
using System.Collections.Generic;
using System.Data;


using PRINENOR.Modules.Membershop.Core.Models.SMS;
using PRINENOR.Modules.Membershop.Core.DataAccess.SMS;

namespace PRINENOR.Modules.Membershop.Core.Business.SMS
{
    /// <summary>
    ///短信模板分类
    /// </summary>	
    public class SMSTemplateCategory
    {
        /// <summary>
        /// Prefix for rethrown exception messages, for example
        /// "Core.SMSTemplateCategory.SMSTemplateCategory.Add(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.SMSTemplateCategory.";
        /// <summary>
        /// Data-access instance created once in the constructor and shared by all methods of this
        /// object.
        /// </summary>
        private DataAccess.SMS.SMSTemplateCategory SMSTemplateCategoryObj;
        public SMSTemplateCategory()
		{
             SMSTemplateCategoryObj = new DataAccess.SMS.SMSTemplateCategory();
		}
        /// <summary>
        /// 添加新记录
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Add(SMSTemplateCategoryInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg is set only by the duplicate-name rule. On success or on an exception it
            // stays null.
            errorMsg = null;
            try
            {
                // The name must be free in both the entity's own shop and shop '000'. Both values
                // pass through EscapeSql, so a name such as O'Neil becomes O''Neil inside the
                // quoted literal. A match in either shop gives a count above zero, and the add is
                // refused.
                string sql = "(Shop_Code='000' OR Shop_Code='" + EscapeSql(entity.Shop_Code) + "') AND Category_Name='" + EscapeSql(entity.Category_Name) + "'";
                if (GetDataListCnt(sql) > 0)
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Category_Name + "]的分类！";
                    return false;
                }

                // The new code comes from DBUtils.GetMaxValue on the Category_Code column of the
                // prefixed SMS_TemplateCategories table, with true as its last argument. This
                // lookup runs before the insert, as a separate call.
                string categoryCode = DBUtils.GetMaxValue(Config.DBConfig.Tb_Prefix+"SMS_TemplateCategories", "Category_Code", true).ToString();
                // PadLeft brings the code up to four characters, so 7 becomes "0007". A value of
                // four or more digits, such as 12345, is left unchanged.
                categoryCode = categoryCode.PadLeft(4, '0');
                // The code is written onto the caller's entity, so the caller can read the
                // assigned Category_Code afterwards, even when Insert then returns false.
                entity.Category_Code = categoryCode;

                return SMSTemplateCategoryObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.Add(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="category_Code"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Delete(string category_Code, out string errorMsg, params object[] args)
        {
            // errorMsg is set only when templates still use the category.
            errorMsg = null;
            try
            {
                SMSTemplate sMSTemplateDac = new SMSTemplate();
                // Templates are counted by Category_Code, with the code quoted by EscapeSql. Any
                // match blocks the delete, so a category is removed only once no template refers
                // to it.
                if (sMSTemplateDac.GetDataListCnt("Category_Code='" + EscapeSql(category_Code) + "'") > 0)
                {
                    errorMsg = "有隶属于该分类的短信模板，暂时不能删除！";
                    return false;
                }

                // Reached only for a category with no templates; the data layer's result is
                // returned as is.
                return SMSTemplateCategoryObj.Delete(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.Delete(...):" + ex.Message);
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
        public bool Update(SMSTemplateCategoryInfo entity,string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The duplicate test calls ExistsByName with the name alone and no shop filter,
                // and only when the name differs from oldName (ordinal, case-sensitive). Its scope
                // is therefore whatever ExistsByName matches, which can differ from the
                // shop-scoped test in Add.
                if (entity.Category_Name != oldName 
                    && ExistsByName(entity.Category_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Category_Name + "]的分类！";
                    return false;
                }

                // Reached when the name is unchanged or not found elsewhere.
                return SMSTemplateCategoryObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.Update(...):" + ex.Message);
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
                // Changes only the status of the record identified by key, with no rule checks
                // first. Which values are accepted is left to the data layer.
                return SMSTemplateCategoryObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.UpdateStatus(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 判断数据库中是否已经存在指定ID标识的记录
        /// </summary>
        /// <param name="category_Code"></param>        
        public bool ExistsByID(string category_Code)
        {
            try
            {
                // Checks by primary key only; none of the rules above use it.
                return SMSTemplateCategoryObj.ExistsByID(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.ExistsByID(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 判断数据库中是否已经存在指定名称标识的记录
        /// </summary>
        /// <param name="category_Name"></param>        
        public bool ExistsByName(string category_Name)
        {
            try
            {
                // Used by Update for its duplicate-name rule.
                return SMSTemplateCategoryObj.ExistsByName(category_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.ExistsByName(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据主键，获取分类记录
        /// </summary>
        /// <param name="category_Code"></param>
        public SMSTemplateCategoryInfo GetEntity(string category_Code)
        {
            try
            {
                return SMSTemplateCategoryObj.GetEntity(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 转义查询条件中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // For null input it returns null, and string concatenation then puts nothing between
            // the quotes. Any other value has each single quote doubled: a'b becomes a''b, which
            // keeps the quote inside the SQL string literal.
            return value == null ? null : value.Replace("'", "''");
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
                // sqlFilter and orderBy are raw SQL fragments passed through unchanged, so callers
                // must escape their own values.
                return SMSTemplateCategoryObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.GetDataList(...):" + ex.Message);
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
                // Paging is done by the data layer; the arguments are forwarded unchanged.
                return SMSTemplateCategoryObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.GetDataList(...):" + ex.Message);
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
                // Add also calls this for its shop-scoped duplicate-name count.
                return SMSTemplateCategoryObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件获取列表
        /// </summary>
        /// <param name="sqlCondition">查询条件子字符串</param>
        /// <param name="orderBy">排序条件子字符串</param>
        public List<SMSTemplateCategoryInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Runs the same unpaged query as GetDataList and converts each row.
                DataTable dtb = SMSTemplateCategoryObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据查询条件获取指定页码处的列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页包含的记录数量</param>
        /// <param name="sqlFilter">查询条件子字符串</param>
        /// <param name="orderBy">排序条件子字符串</param>
        public List<SMSTemplateCategoryInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged form of GetList; the page is selected before conversion.
                DataTable dtb = SMSTemplateCategoryObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据集记录转成实体对象列表
        /// </summary>
        /// <returns></returns>
        private List<SMSTemplateCategoryInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<SMSTemplateCategoryInfo> list = new List<SMSTemplateCategoryInfo>();
            SMSTemplateCategoryInfo entity = null;
            // An empty table gives an empty list, never null.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new SMSTemplateCategoryInfo();
                DataRow dr = dtb.Rows[i];
                // Columns holding DBNull are skipped, so those properties keep the defaults of a
                // new SMSTemplateCategoryInfo. A missing column makes the indexer throw, and the
                // calling GetList wraps that exception.
                if (dr["Category_Code"] != DBNull.Value)
                {
                    entity.Category_Code = dr["Category_Code"].ToString();
                }
                if (dr["Category_Name"] != DBNull.Value )
                {
                    entity.Category_Name = dr["Category_Name"].ToString();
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
