/*
 * Business layer for gift categories: each public method wraps a call on one data-access
 * GiftCategory object created in the constructor, and rethrows any failure as a new Exception
 * whose message starts with CODE_PATH. Add and Update first require a unique category name through
 * ExistsByName, and Add can generate a zero-padded code from the table's current maximum before
 * inserting. Delete refuses while any gift still carries the category code. The list methods read
 * a DataTable from the data layer and map its rows to GiftCategoryInfo entities. Business refusals
 * return false with errorMsg set, while data failures surface as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.Business.Basic
{
    /// <summary>
    /// 礼品分类 - 业务逻辑
    /// </summary>
    public class GiftCategory
    {
        /// <summary>
        /// Prefix for rethrown messages; with the method text added, a failing Add reports
        /// "Core.GiftCategoryDict.GiftCategoryDict.Add(...):" followed by the original message.
        /// </summary>
        private const string CODE_PATH = "Core.GiftCategoryDict.";

        /// <summary>
        /// Set once in the constructor and shared by every method, so all reads and writes of one
        /// instance go through the same data-access object.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Basic.GiftCategory chargeItemCategoryDictObj;

        /// <summary>
        /// 构造函数
        /// </summary>
        public GiftCategory()
        {
            chargeItemCategoryDictObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Basic.GiftCategory();
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="autoCreateCategoryCode">自动创建项目分类编码标志（如果自动创建，则忽略实体中的编码）</param>
        /// <param name="categoryCode">项目分类编码</param>
        /// <param name="errorMsg">错误消息</param>
        /// <returns>成功状态</returns>
        public bool Add(GiftCategoryInfo entity, bool autoCreateCategoryCode, out string categoryCode, out string errorMsg, params object[] args)
        {
            // Both out parameters are cleared first because C# requires them to be assigned on
            // every path, including the early return and the throw; a caller reading them after a
            // failure sees null unless a later line sets them.
            categoryCode = null;
            errorMsg = null;

            try
            {
                //如果包含同名的（未删除的）分类

                if (this.ExistsByName(entity.Category_Name))
                {
                    // A duplicate name returns false before any code is generated or any row is
                    // inserted, so categoryCode is still null at this point.
                    errorMsg = "系统中已经存在名称为[" + entity.Category_Name + "]的分类！";
                    return false;
                }

                ///自动生成分类编码

                if (autoCreateCategoryCode)
                {
                    // The value from GetMaxValue is padded to 4 digits, so 7 becomes "0007".
                    // Longer values are left unchanged.
                    categoryCode = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "GiftCategories", "Category_Code", true).ToString();
                    categoryCode = categoryCode.PadLeft(4, '0');
                    // Writing the generated code back into the entity is what makes Insert store
                    // it; any code the caller had put in the entity is overwritten.
                    entity.Category_Code = categoryCode;
                }
                else
                {
                    // Without auto-generation, the caller's code is used as given and is not
                    // checked for uniqueness here.
                    categoryCode = entity.Category_Code;
                }

                // The data layer's result is returned as is, so a false from Insert reaches the
                // caller with errorMsg still null.
                return chargeItemCategoryDictObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // The new exception keeps only the original message behind the prefix, so callers
                // see the prefixed text and a plain Exception type rather than the original
                // exception type.
                throw new Exception(CODE_PATH + "GiftCategoryDict.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="category_Code">分类编码</param>
        /// <param name="errorMsg">错误消息</param>
        /// <returns>成功状态</returns>
        public bool Delete(string category_Code, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                //有礼品属于该分类，则不允许删除
                int totalChargeItem = new Gift().GetDataListCnt("Category_Code='" + (category_Code ?? "").Replace("'", "''") + "'");
                // The count comes from gift rows whose Category_Code equals the given code; before
                // the code goes into the filter, null becomes an empty string and each single
                // quote is doubled, so "A'1" becomes Category_Code='A''1'.
                if (totalChargeItem > 0)
                {
                    errorMsg = "有隶属于该分类的礼品，暂时不能删除！";
                    return false;
                }

                // Reached only when no gift uses the category; the data layer's result is returned
                // directly.
                return chargeItemCategoryDictObj.Delete(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.Delete(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="oldName">旧名称</param>
        /// <param name="errorMsg">错误消息</param>
        /// <returns>成功状态</returns>
        public bool Update(GiftCategoryInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                //仅当改变名称的时候才进行唯一性检查
                if (entity.Category_Name != oldName && this.ExistsByName(entity.Category_Name))
                {
                    // The name comparison is an exact, case-sensitive string test, so changing
                    // "Books" to "books" counts as a change and runs the uniqueness check.
                    errorMsg = "系统中已经存在名称为[" + entity.Category_Name + "]的分类！";
                    return false;
                }

                // No check that Category_Code exists is made here; the data layer's Update result
                // alone decides success.
                return chargeItemCategoryDictObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="value">Value</param>
        /// <returns>成功模式</returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // key and value go to the data layer unchanged; this class makes no check of the
                // status value.
                return chargeItemCategoryDictObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.UpdateStatus(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 是否存在（根据分类编码）
        /// </summary>
        /// <param name="category_Code">分类的编码</param>
        /// <returns>成功状态</returns>
        public bool ExistsByID(string category_Code)
        {
            try
            {
                return chargeItemCategoryDictObj.ExistsByID(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.ExistsByID(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 是否存在（根据分类名称）
        /// </summary>
        /// <param name="category_Name">分类名称</param>
        /// <returns>成功状态</returns>
        public bool ExistsByName(string category_Name)
        {
            try
            {
                // Add and Update call this before writing, so its result decides whether a name is
                // accepted.
                return chargeItemCategoryDictObj.ExistsByName(category_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="category_Code">项目分类编码</param>
        /// <returns>实体</returns>
        public GiftCategoryInfo GetEntity(string category_Code)
        {
            try
            {
                return chargeItemCategoryDictObj.GetEntity(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.GetEntity(...):" + ex.Message);
            }
        }



        /// <summary>
        /// 获取满足指定条件的数据列表
        /// </summary>
        /// <param name="sqlFilter">限定条件SQL语句</param>
        /// <returns>数据列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter is passed on as SQL text; callers building it from user input need to
                // double single quotes the way Delete does.
                return chargeItemCategoryDictObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取满足指定条件的列表（分页）
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序字段（及排序方式）</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging is done by the data layer; currPage and pageSize are not checked here.
                return chargeItemCategoryDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取满足指定条件的记录数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return chargeItemCategoryDictObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体列表
        /// </summary>
        /// <param name="sqlCondition">限定条件SQL语句</param>
        /// <returns>实体列表</returns>
        public List<GiftCategoryInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = chargeItemCategoryDictObj.GetDataList(sqlCondition, orderBy);

                // GetList reads the same table as GetDataList and then converts it, so both accept
                // the same filter and order text.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体列表（分页）
        /// </summary>
        /// <param name="currPage">当前页号</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        public List<GiftCategoryInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = chargeItemCategoryDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据集转换为实体集
        /// </summary>
        /// <param name="dtb">数据集</param>
        private List<GiftCategoryInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Reading a column the table lacks makes the DataRow indexer throw an
            // ArgumentException, so the query behind dtb must return Category_Code, Category_Name
            // and Status.
            List<GiftCategoryInfo> entityList = new List<GiftCategoryInfo>();
            GiftCategoryInfo entity = null;

            // An empty table yields an empty list. DBNull columns leave properties null.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new GiftCategoryInfo();
                DataRow row = dtb.Rows[i];

                // Other columns in the row are ignored; only these three properties are filled.
                if (row["Category_Code"] != DBNull.Value)
                {
                    entity.Category_Code = row["Category_Code"].ToString();
                }
                if (row["Category_Name"] != DBNull.Value)
                {
                    entity.Category_Name = row["Category_Name"].ToString();
                }
                if (row["Status"] != DBNull.Value)
                {
                    entity.Status = row["Status"].ToString();
                }

                // One entity is added per row, in the table's row order, so the orderBy used in
                // the query carries over to the list.
                entityList.Add(entity);
            }
            return entityList;
        }


    }
}
