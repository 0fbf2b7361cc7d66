/*
 * Business rules for contact categories of the SMS phone book, layered over the data-access
 * SMSTelBookContactCategory built in the constructor. Add rejects a name already used in shop
 * "000" or in the entity's own shop, then fills Category_Code from DBUtils.GetMaxValue on the
 * table's Category_Code column, padded to five digits, before inserting. Delete refuses
 * system-defined categories and categories that still have contacts, and Update checks the new
 * name only when it changed. Rule violations return false with a message in errorMsg, while
 * exceptions are rethrown as a new Exception prefixed with CODE_PATH. The remaining methods pass
 * queries through, and GetList maps rows into SMSTelBookContactCategoryInfo objects.
 */
using System;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Models.SMS;
using PRINENOR.Modules.Membershop.Core.Enums;
using System.Collections.Generic;


namespace PRINENOR.Modules.Membershop.Core.Business.SMS
{
    /// <summary>
    /// 逻辑处理类。
    /// </summary>
    public class SMSTelBookContactCategory
    {
        /// <summary>
        /// Prefix of every rethrown message; for example,
        /// "Core.SMSTelBookContactCategory.SMSTelBookContactCategory.Add(...):" followed by the
        /// original message.
        /// </summary>
        private const string CODE_PATH = "Core.SMSTelBookContactCategory.";

        /// <summary>
        /// Single data-access instance assigned in the constructor and shared by all methods.
        /// </summary>
        private DataAccess.SMS.SMSTelBookContactCategory sMSTelBookContactCategoryObj;

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        public SMSTelBookContactCategory()
        {
            sMSTelBookContactCategoryObj = new DataAccess.SMS.SMSTelBookContactCategory();
        }

        #region 事务逻辑

        /// <summary>
        /// 插入一个联系人分类实体。
        /// 
        /// </summary>
        /// <param name="entity">联系人分类实体</param>
        /// <param name="output_CategoryCode">输出新分类的分类码，格式：00001</param>
        /// <param name="errorMsg">错误消息</param>
        /// <param name="args">拓展参数</param>
        /// <returns>成功插入则返回真，否则返回假</returns>
        public bool Add(SMSTelBookContactCategoryInfo entity, out string output_CategoryCode, out string errorMsg, params object[] args)
        {
            // Both outputs start as null so they are assigned before any return, including the
            // duplicate-name rejection.
            output_CategoryCode = null;
            errorMsg = null;

            try
            {
                //检查分类名称是否已经被使用
                if (GetDataListCnt("(Shop_Code='000' OR Shop_Code='" + SqlEscape(entity.Shop_Code) + "') AND Category_Name='" + SqlEscape(entity.Category_Name) + "'") > 0)
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Category_Name + "]的联系人分类！";
                    return false;
                }

                //生成分类编码
                string categoryCode = DBUtils.GetMaxValue(Config.DBConfig.Tb_Prefix + "SMS_TelBookContactCategories", "Category_Code", true).ToString();
                // Left-pads with zeros to width 5; for example, "12" becomes "00012", while a
                // value of five or more characters is left as it is.
                categoryCode = categoryCode.PadLeft(5, '0');
                entity.Category_Code = categoryCode;
                // The code is reported to the caller before Insert runs, so output_CategoryCode is
                // filled even when Insert then returns false.
                output_CategoryCode = categoryCode;

                return sMSTelBookContactCategoryObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.Add(...):" + ex.Message);
            }
        }
		
        /// <summary>
        /// 删除一个联系人分类实体。
        /// 
        /// </summary>
        /// <param name="category_Code">联系人分类编码</param>
        /// <param name="errorMsg">错误消息</param>
        /// <param name="args">拓展参数</param>
        /// <returns>成功删除则返回真，否则返回假</returns>
        public bool Delete(string category_Code, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                //判断是否为预定义分类
                if (this.GetEntity(category_Code).Is_SysDefine == ((int)(DictDataIsSysDefine.Yes)).ToString("d"))
                {
                    errorMsg = "该分类为系统预定义分类，不允许删除！";
                    return false;
                }

                //判断该分类是否已经被使用
                if (new Business.SMS.SMSTelBookContact().GetDataListCnt("Category_Code='" + SqlEscape(category_Code) + "'") > 0)
                {
                    errorMsg = "系统中存在属于该分类的联系人，暂不能删除！";
                    return false;
                }

                // Reached only after both checks pass; the data layer's result is returned as is,
                // with errorMsg still null.
                return sMSTelBookContactCategoryObj.Delete(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新一个联系人分类实体。
        /// 
        /// </summary>
        /// <param name="entity">联系人分类实体</param>
        /// <param name="oldName">更新之前的原名称</param>
        /// <param name="errorMsg">错误消息</param>
        /// <param name="args">拓展参数</param>
        /// <returns>成功更新则返回真，否则返回假</returns>
        public bool Update(SMSTelBookContactCategoryInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                //在业务逻辑层验证指定新名称的分类在系统中是否已经被使用，如果更名称未变则不需验证
                if (entity.Category_Name != oldName && this.ExistsByName(entity.Category_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Category_Name + "]的联系人分类！";
                    return false;
                }

                return sMSTelBookContactCategoryObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据分类编码修改联系人分类状态码。
        /// 
        /// </summary>
        /// <param name="key">联系人分类编码</param>
        /// <param name="value">联系人分类状态（取值请参照DictData的状态码）</param>
        /// <returns></returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // No check here that the category exists or that value is a known status code;
                // both strings go to the data layer unchanged.
                return sMSTelBookContactCategoryObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据联系人分类编码判断指定的分类是否在系统中存在。
        /// </summary>
        /// <param name="category_Code">联系人分类编码</param>
        /// <returns></returns>
        public bool ExistsByID(string category_Code)
        {
            try
            {
                // Pure pass-through; any existence logic lives in the data layer's ExistsByID.
                return sMSTelBookContactCategoryObj.ExistsByID(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据联系人分类中文名称判断指定的分类是否在系统中基于给定的名称存在。
        /// </summary>
        /// <param name="category_Name"></param>
        /// <returns></returns>
        public bool ExistsByName(string category_Name)
        {
            try
            {
                // Update relies on this call for its duplicate-name check.
                return sMSTelBookContactCategoryObj.ExistsByName(category_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据分类编码获取一个联系人分类实体。
        /// 
        /// </summary>
        /// <param name="category_Code">联系人分类编码</param>
        /// <returns></returns>
        public SMSTelBookContactCategoryInfo GetEntity(string category_Code)
        {
            try
            {
                // Delete uses this lookup to read the Is_SysDefine flag before deciding whether
                // removal is allowed.
                return sMSTelBookContactCategoryObj.GetEntity(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.GetEntity(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 得到一个DataTable数据列表。
        /// </summary>
        /// <param name="sqlFilter">填写的sql过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return sMSTelBookContactCategoryObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到一个DataTable数据列表。
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页行数</param>
        /// <param name="sqlFilter">SQL条件语句</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return sMSTelBookContactCategoryObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到数据列表数量
        /// </summary>
        /// <param name="sqlFilter">SQL条件语句</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Add calls this for its duplicate check; sqlFilter is inserted as raw SQL text,
                // so callers must escape quoted values themselves, as Add does with SqlEscape.
                return sMSTelBookContactCategoryObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件查询联系人分类数据实体
        /// </summary>
        /// <param name="sqlCondition"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<SMSTelBookContactCategoryInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                var data = sMSTelBookContactCategoryObj.GetDataList(sqlCondition, orderBy);
                // Same DataTable as the unpaged GetDataList, converted row by row.
                return this.ConvertDataTableToEntityList(data);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件查询联系人分类数据实体
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页行数</param>
        /// <param name="sqlFilter">SQL条件语句</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns></returns>
        public List<SMSTelBookContactCategoryInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                var data = sMSTelBookContactCategoryObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // Paged variant; the conversion applies only to the rows the paged query returns.
                return this.ConvertDataTableToEntityList(data);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Produces one SMSTelBookContactCategoryInfo per row in table order, and an empty table
        /// gives an empty list. The table must have Category_Code, Category_Name, Is_SysDefine,
        /// Shop_Code and Status columns, because the DataRow indexer throws for a missing name. A
        /// DBNull cell leaves that property at its default.
        /// </summary>
        private List<SMSTelBookContactCategoryInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            var infoColl = new List<SMSTelBookContactCategoryInfo>();
            SMSTelBookContactCategoryInfo info = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                info = new SMSTelBookContactCategoryInfo();
                DataRow dr = dtb.Rows[i];
                if ((dr["Category_Code"]) != DBNull.Value)
                {
                    info.Category_Code = dr["Category_Code"].ToString();
                }
                if ((dr["Category_Name"]) != DBNull.Value)
                {
                    info.Category_Name = dr["Category_Name"].ToString();
                }
                if ((dr["Is_SysDefine"]) != DBNull.Value)
                {
                    // Kept as text, which matches the string comparison Delete performs against
                    // the formatted enum value.
                    info.Is_SysDefine = dr["Is_SysDefine"].ToString();
                }
                if ((dr["Shop_Code"]) != DBNull.Value)
                {
                    info.Shop_Code = dr["Shop_Code"].ToString();
                }
                if ((dr["Status"]) != DBNull.Value)
                {
                    info.Status = dr["Status"].ToString();
                }
                infoColl.Add(info);
            }
            return infoColl;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号。
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns></returns>
        private static string SqlEscape(string value)
        {
            // Doubles each single quote, e.g. O'Neil becomes O''Neil, so the value can sit inside
            // a quoted SQL literal; a null input is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion

    }
}
