/*
 * Business-layer rules for contact categories: unique names within a shop scope, generated
 * category codes, and protection of system-defined categories and of categories still used by
 * contacts. Add counts same-name categories in the entity's shop or shop '000', then takes a new
 * code from DBUtils.GetMaxValue, pads it to five digits and inserts. Delete loads the category to
 * test Is_SysDefine, then counts its contacts through a new SMSTelBookContact. Update checks names
 * only when the name changed. A refused request returns false with a message in errorMsg, and
 * exceptions are rethrown with CODE_PATH prefixed.
 */
using System;
using System.Data;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.DataAccess.SMS;
using PRINENOR.Modules.ObneVel.Core.Model.SMS;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.Business.SMS
{
    /// <summary>
    /// 联系人分类表[SMS_TelBookContactCategory_Dict]
    /// </summary>
    public class SMSTelBookContactCategory
    {
        /// <summary>
        /// Prefix of rethrown messages, for example
        /// "Core.SMSTelBookContactCategory.SMSTelBookContactCategory.Delete(...):" followed by the
        /// inner message.
        /// </summary>
        private const string CODE_PATH = "Core.SMSTelBookContactCategory.";

        /// <summary>
        /// One data-access object per business instance, shared by all methods. It is fully
        /// qualified because the simple name refers to this class.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.SMS.SMSTelBookContactCategory sMSTelBookContactCategoryObj;

        #region 初始化实例

        /// <summary>
        /// 联系人分类表[SMS_TelBookContactCategory_Dict]
        /// </summary>
        public SMSTelBookContactCategory()
        {
            sMSTelBookContactCategoryObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.SMS.SMSTelBookContactCategory();
        }

        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="text">原始字符串</param>
        /// <returns>转义后的字符串</returns>
        private static string EscapeSql(string text)
        {
            // Same quoting rule as in the contact class: each ' becomes '', and null stays null,
            // which concatenates as an empty literal.
            return text == null ? null : text.Replace("'", "''");
        }

        //---------------------------------------------------------------认识的分割线--------------------------------------------------------

        #region 对象实体 添加、修改、删除

        /// <summary>
        /// 添加一个实体对象
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">自定义扩展参数</param>
        /// <returns>执行结果</returns>
        public Boolean Add(SMSTelBookContactCategoryInfo entity, out string errorMsg, params Object[] args)
        {
            // Cleared first; the duplicate branch is the only one that writes a message.
            errorMsg = null;

            try
            {

                // For Shop_Code S01 and Category_Name VIP the filter is (Shop_Code='000' OR
                // Shop_Code='S01') AND Category_Name='VIP'. A name already used in either scope
                // blocks the insert before any code is generated.
                if (this.GetDataListCnt("(Shop_Code='000' OR Shop_Code='" + EscapeSql(entity.Shop_Code) + "') AND Category_Name='" + EscapeSql(entity.Category_Name) + "'") > 0)
                {
                    // The message shows the name as entered, without the quote doubling applied to
                    // the filter.
                    errorMsg = "系统中已经存在名称为[" + entity.Category_Name + "]的联系人分类！";
                    return false;
                }
                // The new code is derived from DBUtils.GetMaxValue on Category_Code of the
                // prefixed table, called with true as its third argument. Its result is turned
                // into text before padding.
                string maxCode = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "SMS_TelBookContactCategory_Dict", "Category_Code", true).ToString();
                // PadLeft only adds leading zeros up to five characters and never truncates: 12
                // becomes 00012, while 123456 stays 123456.
                maxCode = maxCode.PadLeft(5, '0');
                // Any Category_Code the caller set is overwritten, so in Add the code always comes
                // from the step above.
                entity.Category_Code = maxCode;
                // Insert runs only after the name check passes and the code is assigned.
                return sMSTelBookContactCategoryObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一个实体对象
        /// </summary>
        /// <param name="category_Code">编号</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">自定义扩展参数</param>
        /// <returns>执行结果</returns>
        public bool Delete(String category_Code, out string errorMsg, params Object[] args)
        {
            // Cleared first. Each refusal below sets its own message before returning false.
            errorMsg = null;

            try
            {
                // ToString("d") renders the enum as its underlying number in decimal text, so
                // Is_SysDefine is compared with that string. This check runs before the contact
                // count, so a system-defined category is refused without a contact lookup.
                if (this.GetEntity(category_Code).Is_SysDefine == SysDefineFlag.Yes.ToString("d"))
                {
                    errorMsg = "该分类为系统预定义分类，不允许删除！";
                    return false;
                }

                // Counts contacts whose Category_Code equals this code, through a new
                // SMSTelBookContact instance. Any count above zero keeps the category in place.
                if (new SMSTelBookContact().GetDataListCnt("Category_Code='" + EscapeSql(category_Code) + "'") > 0)
                {
                    errorMsg = "系统中存在属于该分类的联系人，暂不能删除！";
                    return false;
                }

                // Reached only after both checks pass. Deletion is by category code, not by a
                // numeric record number as in the contact class.
                return sMSTelBookContactCategoryObj.Delete(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新一个实体对象
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="oldName">原名称</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">自定义扩展参数</param>
        /// <returns>执行结果</returns>
        public bool Update(SMSTelBookContactCategoryInfo entity, String oldName, out string errorMsg, params Object[] args)
        {
            // Cleared first; only the rename clash writes a message.
            errorMsg = null;

            try
            {
                // The name check runs only when the name changed, so saving a category under its
                // current name cannot clash with itself. For example, VIP to VIP goes straight to
                // Update.
                if (entity.Category_Name != oldName)
                {
                    // This check goes through ExistsByName rather than the shop-scoped count that
                    // Add builds. Its scope is therefore whatever the data layer's name lookup
                    // applies.
                    if (this.ExistsByName(entity.Category_Name))
                    {
                        errorMsg = "系统中已经存在名称为[" + entity.Category_Name + "]的联系人分类！";
                        return false;
                    }
                }

                // Reached when the name is unchanged or the new name is free. The entity,
                // including its Category_Code, goes to the data layer as is.
                return sMSTelBookContactCategoryObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="key">编号</param>
        /// <param name="value">值</param>
        /// <returns>是否更新成功</returns>
        public bool UpdateStatus(String key, String value)
        {
            try
            {
                // key and value are forwarded as given, with no Is_SysDefine check, so
                // system-defined categories can also have their status changed here.
                return sMSTelBookContactCategoryObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.UpdateStatus(...):" + ex.Message);
            }
        }
        #endregion

        //---------------------------------------------------------------认识的分割线--------------------------------------------------------

        #region 实体编号是否存在 实体名称是否存在 根据实体编号获取实体对象

        /// <summary>
        /// 根据ID判断某实体对象是否存在
        /// </summary>
        /// <param name="category_Code">编号</param>
        /// <returns>是否存在</returns>
        public bool ExistsByID(String category_Code)
        {
            try
            {
                // Existence is tested by category code, the same key Delete and GetEntity use.
                return sMSTelBookContactCategoryObj.ExistsByID(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件判断某实体对象是否存在
        /// </summary>
        /// <param name="category_Name">实体名称</param>
        /// <returns>是否存在</returns>
        public bool ExistsByName(String category_Name)
        {
            try
            {
                // Used by Update for renamed categories; Add uses its own count filter instead.
                return sMSTelBookContactCategoryObj.ExistsByName(category_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据编号获取一个实体对象
        /// </summary>
        /// <param name="category_Code">编号</param>
        /// <returns>实体对象</returns>
        public SMSTelBookContactCategoryInfo GetEntity(String category_Code)
        {
            try
            {
                // Delete calls this method to read Is_SysDefine before deciding whether removal is
                // allowed.
                return sMSTelBookContactCategoryObj.GetEntity(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        //---------------------------------------------------------------认识的分割线--------------------------------------------------------

        #region 获取数据集合

        /// <summary>
        /// 根据查询条件获取数据列表
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序部分</param>
        /// <returns>数据列表</returns>
        public DataTable GetDataList(String sqlFilter, String orderBy)
        {
            try
            {
                // Returns the raw DataTable; the filter and sort text are forwarded unchanged.
                return sMSTelBookContactCategoryObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据分页及查询条件获取数据列表
        /// </summary>
        /// <param name="currPage">当前页数</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序部分</param>
        /// <returns>数据列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, String sqlFilter, String orderBy)
        {
            try
            {
                // Paged variant; page number and size are not range-checked here.
                return sMSTelBookContactCategoryObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件得到记录的条数
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <returns>条数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Add's duplicate test goes through this count with a filter it builds itself, so
                // changes to the count affect that rule too.
                return sMSTelBookContactCategoryObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件获取对象列表
        /// </summary>
        /// <param name="sqlCondition">条件sql</param>
        /// <param name="orderBy">排序部分</param>
        /// <returns>对象列表</returns>
        public List<SMSTelBookContactCategoryInfo> GetList(String sqlCondition, String orderBy)
        {
            try
            {
                // Same data-access call as GetDataList, so the entity list matches that table row
                // for row.
                DataTable dataTable = sMSTelBookContactCategoryObj.GetDataList(sqlCondition, orderBy);
                // Mapping runs inside the try, so an error in it is rethrown with the GetList
                // label.
                return ConvertDataTableToEntityList(dataTable);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据分页及查询条件获取数据列表
        /// </summary>
        /// <param name="currPage">当前页数</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序部分</param>
        /// <returns>对象列表</returns>
        public List<SMSTelBookContactCategoryInfo> GetList(int currPage, int pageSize, String sqlFilter, String orderBy)
        {
            try
            {
                DataTable dataTable = sMSTelBookContactCategoryObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // Only the requested page is mapped.
                return ConvertDataTableToEntityList(dataTable);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable对象转化为实体对象列表
        /// </summary>
        /// <param name="dtb">DataTable对象</param>
        /// <returns>实体对象列表</returns>
        private List<SMSTelBookContactCategoryInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table gives an empty list, not null.
            List<SMSTelBookContactCategoryInfo> returnList = new List<SMSTelBookContactCategoryInfo>();
            SMSTelBookContactCategoryInfo entity = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                // A fresh entity per row. A field whose column holds DBNull keeps its default
                // value.
                entity = new SMSTelBookContactCategoryInfo();
                DataRow row = dtb.Rows[i];

                // Every column named here must be present in the result, because the DataRow
                // indexer throws for an unknown column name.
                if (row["Category_Code"] != DBNull.Value)
                    entity.Category_Code = row["Category_Code"].ToString();

                if (row["Category_Name"] != DBNull.Value)
                    entity.Category_Name = row["Category_Name"].ToString();

                // Is_SysDefine is kept as text, the form Delete compares against
                // SysDefineFlag.Yes.ToString("d").
                if (row["Is_SysDefine"] != DBNull.Value)
                    entity.Is_SysDefine = row["Is_SysDefine"].ToString();

                if (row["Shop_Code"] != DBNull.Value)
                    entity.Shop_Code = row["Shop_Code"].ToString();

                // Status is copied as text, the same kind of value UpdateStatus passes to the data
                // layer.
                if (row["Status"] != DBNull.Value)
                    entity.Status = row["Status"].ToString();

                returnList.Add(entity);
            }
            return returnList;
        }

        #endregion
    }
}
