/*
 * Business layer for gift category records, sitting on one DataAccess.Gift.GiftCategoryDict object
 * per instance. The Add, Update and Delete methods check rules before writing and report a refusal
 * as false plus errorMsg; real failures are thrown instead. Add rejects a duplicate name and
 * generates the category code. Update repeats the name check only when the name changed. Delete is
 * refused while any gift still refers to the category. The remaining members pass straight through
 * to data access, and GetList turns the rows into entities. Every public method rewraps exceptions
 * with the CODE_PATH prefix, keeping only the message text.
 */
using System;
using System.Data;
using System.Collections.Generic;

using PRINENOR.Modules.ObneVel.Core.DataAccess;
using PRINENOR.Modules.ObneVel.Core.Config;

using Entity=PRINENOR.Modules.ObneVel.Core.Model.Gift.GiftCategoryDictInfo;


namespace PRINENOR.Modules.ObneVel.Core.Business.Gift
{
    /// <summary>
    /// 前端礼品分类字典的业务逻辑类文件
    /// </summary>
    public class GiftCategoryDict
    {
        private const string CODE_PATH = "Core.GiftCategoryDict.";

        /// <summary>
        /// Created once in the constructor and shared by all methods of this instance.
        /// </summary>
        private DataAccess.Gift.GiftCategoryDict chargeItemCategoryDictObj = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public GiftCategoryDict()
        {
            chargeItemCategoryDictObj = new DataAccess.Gift.GiftCategoryDict();
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <returns>成功返回true;否则返回false.</returns>
        public bool Add(Entity entity, out string errorMsg, params object[] args)
        {
            // Assigned first because it is an out parameter. It stays null on success, and also
            // when an exception is thrown instead of returning.
            errorMsg = null;
            try
            {
                // A duplicate name returns false without touching the table.
                if (ExistsByName(entity.Category_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Category_Name + "]的分类！";
                    return false;
                }

                //计算出新的ID
                string newID = DBUtils.GetMaxValue(
                    DBConfig.Tb_Prefix + "Gift_Category_Dict",
                    "Category_Code", true).ToString();
                // Example: a value of 7 becomes "0007". Values with more than four digits keep all
                // their digits, because PadLeft never truncates.
                newID = newID.PadLeft(4, '0');
                entity.Category_Code = newID;

                return chargeItemCategoryDictObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="category_Code">分类编码</param>
        /// <returns>成功返回true;否则返回false.</returns>
        public bool Delete(string category_Code, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Counts gifts in this category through GiftDict, with single quotes doubled
                // before the code goes into the filter. A null code gives the filter
                // "Category_Code=''", because concatenating null adds nothing. Any match blocks
                // the delete.
                if (new GiftDict().GetDataListCnt("Category_Code='" + EscapeSqlLiteral(category_Code) + "'") > 0)
                {
                    errorMsg = "有隶属于该分类的礼品，暂时不能删除！";
                    return false;
                }

                return chargeItemCategoryDictObj.Delete(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <returns>成功返回true;否则返回false.</returns>
        public bool Update(Entity entity, string oldName,
            out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // When the name is unchanged the duplicate check is skipped, so a record never
                // conflicts with itself. The comparison is ordinal, so a change only in letter
                // case still runs ExistsByName.
                if (entity.Category_Name != oldName
                    && ExistsByName(entity.Category_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Category_Name + "]的分类！";
                    return false;
                }

                // The entity is passed as given, so its Category_Code decides which record the
                // data layer updates.
                return chargeItemCategoryDictObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新状态。
        /// </summary>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                return chargeItemCategoryDictObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检查指定的分类编码是否存在。
        /// </summary>
        /// <returns>如果存在返回true。否则返回false。</returns>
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
        /// 是否存在相同名称（category_Name）的记录
        /// </summary>
        public bool ExistsByName(string category_Name)
        {
            try
            {
                return chargeItemCategoryDictObj.ExistsByName(category_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据分类编码（category_Code）获取记录
        /// </summary>
        public Entity GetEntity(string category_Code)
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
        /// 获取（Gift_Category_Dict表中）满足条件的记录
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return chargeItemCategoryDictObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取（Gift_Category_Dict表中）满足条件的记录
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return chargeItemCategoryDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取（Gift_Category_Dict表中）满足条件的记录总数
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
        /// 根据查询条件，获取满足条件的记录列表
        /// </summary>
        public List<Entity> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dt = chargeItemCategoryDictObj.GetDataList(sqlCondition, orderBy);
                // A null table from the data layer throws inside the converter, and the catch
                // below rewraps that error.
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件，获取满足条件的记录列表
        /// </summary>
        public List<Entity> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dt = chargeItemCategoryDictObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable转换为EntityList
        /// </summary>
        private List<Entity> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Maps each row in order to a new entity. The table must contain the Category_Code,
            // Category_Name and Status columns, because DataRow throws on a missing column name.
            List<Entity> list = new List<Entity>();
            Entity entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new Entity();

                DataRow row = dtb.Rows[i];

                // A DBNull field leaves the matching property at its default value instead of
                // setting it to an empty string.
                if (row["Category_Code"] != System.DBNull.Value)
                {
                    entity.Category_Code = row["Category_Code"].ToString();
                }
                if (row["Category_Name"] != System.DBNull.Value)
                {
                    entity.Category_Name = row["Category_Name"].ToString();
                }
                if (row["Status"] != System.DBNull.Value)
                {
                    entity.Status = row["Status"].ToString();
                }

                // Rows with all three fields null still add an entity, so the list count always
                // equals the row count.
                list.Add(entity);
            }

            return list;
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal. Example:
            // "a'b" becomes "a''b". Null passes through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
