/*
 * Business layer for merchant categories, which form a tree. Parent_Code links a category to its
 * parent, an empty Parent_Code marks a root, IsLastNode "1" marks a leaf, and Category_Level sets
 * the indent shown for a child. Writes go through a DataAccess.Basic.MerchantCategory object made
 * in the constructor, after checks for duplicate names and codes, system-defined rows, merchants
 * still in the category, and parent changes on non-leaf nodes. Add can take its code from
 * DBUtils.GetMaxValue. The GetDropdownList methods walk the tree depth-first to fill a Web Forms
 * DropDownList with indented entries.
 */
using System;
using System.Data;
using System.Collections.Generic;

using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using PRINENOR.Modules.Membershop.Core.DataAccess.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Consume;



using System.Web.UI.WebControls;

namespace PRINENOR.Modules.Membershop.Core.Business.Basic
{
    /// <summary>
    /// 商家分类业务逻辑类
    /// </summary>
    public class MerchantCategory
    {
        /// <summary>
        /// Prefix for wrapped exception messages, such as "Core.MerchantCategory.Delete(...):"
        /// followed by the original message.
        /// </summary>
        private const string CODE_PATH = "Core.MerchantCategory.";
        /// <summary>
        /// Data-access object for categories, created once in the constructor and used by every
        /// data method here.
        /// </summary>
        private DataAccess.Basic.MerchantCategory merchantCategoryObj;

        #region 构造函数

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public MerchantCategory()
        {
            this.merchantCategoryObj = new DataAccess.Basic.MerchantCategory();
        }

        #endregion

        /// <summary>
        /// 添加
        /// </summary>       
        public bool Add(MerchantCategoryInfo entity, bool autoCreateCategoryCode, out string categoryCode, out string errorMsg, params object[] args)
        {
            categoryCode = null;
            errorMsg = null;
            try
            {
                // The name is checked before the code, so when both clash, the error reports the
                // duplicate name.
                if (this.ExistsByName(entity.Category_Name) == true)
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Category_Name + "]的分类！";
                    return false;
                }

                // This check uses the code the caller supplied, even when autoCreateCategoryCode
                // replaces that code below.
                if (this.ExistsByID(entity.Category_Code) == true)
                {
                    errorMsg = "系统中已经存在编码为[" + entity.Category_Code + "]的分类！";
                    return false;
                }

                int maxIntCode;

                if (autoCreateCategoryCode)
                {
                    // Takes the value DBUtils.GetMaxValue returns for Category_Code, leaving out
                    // the row coded '9999', and pads it to four digits; for example 12 becomes
                    // "0012". The padded text is written to the entity and also returned through
                    // categoryCode.
                    maxIntCode = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "MerchantCategories", "Category_Code", "Category_Code<>'9999'", true);
                    categoryCode = maxIntCode.ToString().PadLeft(4, '0');
                    entity.Category_Code = categoryCode;
                }
                else
                {
                    categoryCode = entity.Category_Code;
                }

                // categoryCode is set before Insert, so it holds the code even if Insert returns
                // false.
                return this.merchantCategoryObj.Insert(entity);

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Add(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 删除
        /// </summary>       
        public bool Delete(string category_Code, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {

                MerchantCategoryInfo entity = this.GetEntity(category_Code);
                // System-defined categories cannot be deleted. Is_SysDefine is compared as text,
                // so the enum's integer value is turned into its decimal digits for the
                // comparison.
                if (entity.Is_SysDefine == ((int)Enums.DictDataIsSysDefine.Yes).ToString("d"))
                {
                    errorMsg = "不允许删除系统预定义分类！";
                    return false;
                }


                // Deletion is blocked while any merchant still has this Category_Code. Quotes are
                // doubled, as in Merchant.Delete, so the code stays inside the SQL literal.
                if (new Merchant().GetDataListCnt("Category_Code='" + (category_Code ?? "").Replace("'", "''") + "'") > 0)
                {
                    errorMsg = "有隶属于该分类的商户，暂时不能删除！";
                    return false;
                }

                return this.merchantCategoryObj.Delete(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改
        /// </summary>       
        public bool Update(MerchantCategoryInfo entity, string oldName, string oldItemType, string oldParentCode, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // This check reads the flag on the entity passed in, not a copy freshly read from
                // the database.
                if (entity.Is_SysDefine == ((int)Enums.DictDataIsSysDefine.Yes).ToString("d"))
                {
                    errorMsg = "不允许修改系统预定义分类！";
                    return false;
                }

                // The name is only checked when it changed, so a category can be saved under its
                // own name.
                if (entity.Category_Name != oldName
                    && this.ExistsByName(entity.Category_Name) == true)
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Category_Name + "]的分类！";
                    return false;
                }

                // Only a leaf (IsLastNode "1") may move under another parent; a category with
                // children keeps its current parent.
                if (entity.Parent_Code != oldParentCode && entity.IsLastNode != "1")
                {
                    errorMsg = "由于该分类不是末级分类，暂时不能修改其所属的父分类！";
                    return false;
                }

                // The old parent code is passed to the data layer together with the changed
                // entity.
                return this.merchantCategoryObj.Update(entity, oldParentCode);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 修改状态
        /// </summary>       
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                return this.merchantCategoryObj.UpdateStatus(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改排序号
        /// </summary>       
        public bool UpdateOrderIndex(string categoryCode, int orderIndex)
        {
            try
            {
                return this.merchantCategoryObj.UpdateOrderIndex(categoryCode, orderIndex);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductCategory.UpdateOrderIndex(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断是否存在
        /// </summary>       
        public bool ExistsByID(string category_Code)
        {
            try
            {
                return this.merchantCategoryObj.ExistsByID(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断是否存在
        /// </summary>       
        public bool ExistsByName(string category_Name)
        {
            try
            {
                return this.merchantCategoryObj.ExistsByName(category_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取一个分类
        /// </summary>       
        public MerchantCategoryInfo GetEntity(string category_Code)
        {
            try
            {
                return this.merchantCategoryObj.GetEntity(category_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return this.merchantCategoryObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return this.merchantCategoryObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts categories matching a filter that the caller writes as SQL text.
                return this.merchantCategoryObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        public List<MerchantCategoryInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {

                DataTable dtbRet = this.merchantCategoryObj.GetDataList(sqlCondition, orderBy);

                return ConvertDataTableToEntityList(dtbRet);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        public List<MerchantCategoryInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {

                DataTable dtbRet = this.merchantCategoryObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                return ConvertDataTableToEntityList(dtbRet);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }


        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                return this.merchantCategoryObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将Datatable转换为Model list
        /// </summary>
        private List<MerchantCategoryInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                List<MerchantCategoryInfo> List = new List<MerchantCategoryInfo>();
                MerchantCategoryInfo entity = null;
                // Each row is converted by the data layer in table order. An empty table gives an
                // empty list, and a null table throws on Rows, which the catch rewraps.
                for (Int32 i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new MerchantCategoryInfo();
                    DataRow dr = dtb.Rows[i];
                    entity = this.merchantCategoryObj.ConvertDataRowToEntity(dr);
                    List.Add(entity);
                }
                return List;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将一条记录转换为实体
        /// </summary>     
        public MerchantCategoryInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                return this.merchantCategoryObj.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }



        /// <summary>
        /// 获取所有分类下拉列表
        /// </summary>       
        public void GetDropdownList(DropDownList ddlList, string firstItemText, string firstItemValue, bool showFirstItem, bool showOnlyEnabledItems)
        {
            // An empty filter selects all categories. With showOnlyEnabledItems, only rows whose
            // Status equals the Enabled value written as decimal text are kept.
            string filter = "";
            if (showOnlyEnabledItems)
            {
                filter = "Status='" + DictDataStatus.Enabled.ToString("d") + "'";
            }


            // This overload has no try/catch, so data errors surface unwrapped. The tree walk
            // below sorts each level by Order_Index again on its own.
            DataTable dtbAllCategories = this.merchantCategoryObj.GetDataList(filter, "Order_Index ASC");
            GetDropdownList(ddlList, dtbAllCategories, firstItemText, firstItemValue, showFirstItem);

        }

        /// <summary>
        /// 获取所有分类下拉列表
        /// </summary>       
        public void GetDropdownList(DropDownList ddlList, DataTable srcCategoryDataTable, string firstItemText, string firstItemValue, bool showFirstItem)
        {
            // ClearSelection only deselects entries. Items already in the list stay, and every
            // entry added below is appended after them.
            if (ddlList.Items != null && ddlList.Items.Count > 0)
            {
                ddlList.ClearSelection();
            }

            if (showFirstItem)
            {
                // The optional first entry, such as a prompt, is placed before the tree.
                ddlList.Items.Add(new ListItem(firstItemText, firstItemValue));
            }

            // Root categories are the rows with an empty Parent_Code, taken in Order_Index order.
            DataRow[] drPCategory = srcCategoryDataTable.Select("Parent_Code=''", "Order_Index ASC");
            DataTable dtbPCategory = null;
            // CopyToDataTable throws on an empty sequence, so with no roots the method returns
            // here. Only the optional first item will have been added.
            if (drPCategory == null || drPCategory.Length == 0)
            {
                return;
            }


            dtbPCategory = drPCategory.CopyToDataTable<DataRow>();

            foreach (DataRow rowPCategory in dtbPCategory.Rows)
            {
                string pCode = rowPCategory["Category_Code"].ToString();
                string pLastnode = rowPCategory["IsLastNode"].ToString();
                string pName = rowPCategory["Category_Name"].ToString();

                // Roots are added with their plain name and no indent, with the category code as
                // the item value.
                ddlList.Items.Add(new ListItem(pName, pCode));

                // Each non-leaf root is followed at once by its whole subtree, so every child
                // appears directly under its parent.
                if (pLastnode != "1")
                {
                    this.GetDropdownItems(ddlList, srcCategoryDataTable, pCode);
                }

            }//end:foreach (DataRow rowPCategory in dtbPCategory.Rows)

        }

        /// <summary>
        /// Adds the children of parentCode in Order_Index order, each followed by its own
        /// descendants. The recursion stops at a row marked as a leaf or at a parent with no child
        /// rows.
        /// </summary>
        private void GetDropdownItems(DropDownList ddlList, DataTable srcCategoryDataTable, string parentCode)
        {
            DataRow[] drCategory = srcCategoryDataTable.Select("Parent_Code='" + parentCode.ToString() + "'", "Order_Index ASC");
            DataTable dtbCategory = null;
            if (drCategory == null || drCategory.Length == 0)
            {
                return;
            }


            // Done only after the empty check above, because CopyToDataTable throws when no rows
            // match.
            dtbCategory = drCategory.CopyToDataTable<DataRow>();

            foreach (DataRow rowCategory in dtbCategory.Rows)
            {

                string Code = rowCategory["Category_Code"].ToString();
                string Lastnode = rowCategory["IsLastNode"].ToString();
                int iLevel = Convert.ToInt32(rowCategory["Category_Level"]);
                string Name = rowCategory["Category_Name"].ToString();
                // Each child gets "├ " and then one full-width space per Category_Level. For
                // example, "Shoes" at level 2 shows as two full-width spaces, then "├ Shoes".
                Name = "├ " + Name;
                for (int i = 0; i < iLevel; i++)
                {
                    Name = "　" + Name;
                }

                ddlList.Items.Add(new ListItem(Name, Code));

                // Recursing right after adding the item keeps a depth-first order: parent, then
                // its subtree, then the next sibling.
                if (Lastnode != "1")
                {
                    this.GetDropdownItems(ddlList, srcCategoryDataTable, Code);
                }

            }//end:foreach (DataRow dr in dtbCategory.Rows)


        }

    }

}
