/*
 * Maintains a category tree stored flat in one table and keeps each row's Category_Path and
 * IsLastNode consistent as categories are added, moved and deleted. Derived classes call
 * AddCategory, UpdateCategory and DeleteCategory from their own Add, Update and Delete. These
 * methods do the main insert, update or delete, then write the tree columns one at a time with
 * UpdateColumn. GetDropdownList loads the whole table once and walks it recursively from the
 * roots.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Portal.Core.DataAccess;

namespace PRINENOR.Modules.Portal.Core.Business
{
    /// <summary>
    /// 树形分类（文章栏目、商品分类）：Parent_ID 为 0 者是根分类；Category_Path 为自根到本分类的ID路径（|1|5|）；
    /// IsLastNode 为 1 者没有子分类。增、改、删时维护路径与上级的 IsLastNode
    /// </summary>
    public class CategoryBizBase<T, D> : BizBase<T, D> where T : class, new() where D : TableDAO<T>, new()
    {
        private DataRow GetRow(int categoryID)
        {
            DataTable dtb = dal.GetDataList("Category_ID=" + categoryID, null);
            return dtb.Rows.Count > 0 ? dtb.Rows[0] : null;
        }

        private int ChildCount(int categoryID)
        {
            return dal.GetDataListCnt("Parent_ID=" + categoryID);
        }

        /// <summary>
        /// 某分类的路径（根分类 0 的路径为 |）
        /// </summary>
        private string PathOf(int categoryID)
        {
            // Parent 0 means root, so a root category's own path becomes | + id + |, for example
            // |1|.
            if (categoryID == 0)
            {
                return "|";
            }
            DataRow row = GetRow(categoryID);
            if (row == null)
            {
                throw new Exception("上级分类（ID：" + categoryID + "）不存在或已经删除！");
            }
            return row["Category_Path"].ToString();
        }

        /// <summary>
        /// 添加分类：同名分类已存在时失败；新分类为末级，其上级不再是末级
        /// </summary>
        protected bool AddCategory(T info, int parentID, string categoryName, out int categoryID, ref string errorInfo)
        {
            categoryID = 0;
            if (NameExists(categoryName))
            {
                errorInfo = "分类名称“" + categoryName + "”已存在！";
                return false;
            }
            // The parent path is read before the insert, so a missing parent throws before any row
            // is added.
            string parentPath = PathOf(parentID);
            // Calls BizBase's protected Add to get the new id, which the path needs; the derived
            // public Add overrides are not run.
            if (!Add(info, out categoryID, ref errorInfo))
            {
                return false;
            }
            // Path and leaf flag are set after the insert. For example, new id 5 under parent 1
            // with path |1| gets |1|5|, and parent 1 stops being a leaf.
            dal.UpdateColumn(categoryID, "Category_Path", parentPath + categoryID + "|");
            dal.UpdateColumn(categoryID, "IsLastNode", 1);
            if (parentID != 0)
            {
                dal.UpdateColumn(parentID, "IsLastNode", 0);
            }
            return true;
        }

        /// <summary>
        /// 更新分类：改名时新名称不能与其他分类重复；上级不能是自己或自己的下级；
        /// 上级改变时本分类及其下级的路径随之改变，原上级与新上级的 IsLastNode 重新计算
        /// </summary>
        protected bool UpdateCategory(T info, int categoryID, int newParentID, string newName, int oldParentID, string oldName, ref string errorInfo)
        {
            if (newName != oldName && NameExists(newName))
            {
                errorInfo = "分类名称“" + newName + "”已存在！";
                return false;
            }
            DataRow row = GetRow(categoryID);
            if (row == null)
            {
                errorInfo = "该分类不存在或已经删除！";
                return false;
            }
            string oldPath = row["Category_Path"].ToString();
            string newPath = oldPath;
            if (newParentID != oldParentID)
            {
                string parentPath = PathOf(newParentID);
                // Rejects moving a category under itself or a descendant: moving 1 under 5, whose
                // path |1|5| contains |1|, fails.
                if (newParentID == categoryID || parentPath.Contains("|" + categoryID + "|"))
                {
                    errorInfo = "上级分类不能是该分类自己或其下级分类！";
                    return false;
                }
                newPath = parentPath + categoryID + "|";
            }
            // The record, including its new Parent_ID, is saved before paths are rewritten; an
            // error from Update ends the call with paths unchanged.
            if (!Update(info, ref errorInfo))
            {
                return false;
            }
            dal.UpdateColumn(categoryID, "Category_Path", newPath);
            if (newPath != oldPath)
            {
                // Every descendant's path starts with the old path, and only that prefix is
                // swapped. For example, moving 5 from |1|5| to the root gives |5|, and child
                // |1|5|7| becomes |5|7|.
                foreach (DataRow child in dal.GetDataList("Category_Path LIKE '" + oldPath.Replace("'", "''") + "%' AND Category_ID<>" + categoryID, null).Rows)
                {
                    dal.UpdateColumn(child["Category_ID"], "Category_Path", newPath + child["Category_Path"].ToString().Substring(oldPath.Length));
                }
                if (oldParentID != 0)
                {
                    // The new parent is already saved, so the old parent's child count no longer
                    // includes this category; the old parent becomes a leaf when nothing else
                    // remains under it.
                    dal.UpdateColumn(oldParentID, "IsLastNode", ChildCount(oldParentID) == 0 ? 1 : 0);
                }
                if (newParentID != 0)
                {
                    dal.UpdateColumn(newParentID, "IsLastNode", 0);
                }
            }
            return true;
        }

        /// <summary>
        /// 删除分类：有下级分类的不能删除；删除后上级没有其他下级时成为末级
        /// </summary>
        protected bool DeleteCategory(int categoryID, ref string errorInfo)
        {
            DataRow row = GetRow(categoryID);
            if (row == null)
            {
                errorInfo = "该分类不存在或已经删除！";
                return false;
            }
            // Only leaves can be deleted; the parent id is read from the row before deletion for
            // the leaf update afterwards.
            if (ChildCount(categoryID) > 0)
            {
                errorInfo = "该分类下有子分类，请先删除子分类！";
                return false;
            }
            int parentID = Convert.ToInt32(row["Parent_ID"]);
            // base.Delete is BizBase.Delete, so a derived Delete override that calls this method
            // is not re-entered.
            if (!base.Delete(categoryID, ref errorInfo))
            {
                return false;
            }
            if (parentID != 0 && ChildCount(parentID) == 0)
            {
                dal.UpdateColumn(parentID, "IsLastNode", 1);
            }
            return true;
        }

        /// <summary>
        /// 把分类按树的顺序（同级按 Order_Index）加入下拉框，下级名称前按层级缩进；
        /// rootText 不为空时先加入一项（rootText, rootValue）
        /// </summary>
        public void GetDropdownList(DropDownList ddl, string rootText, string rootValue)
        {
            ddl.Items.Clear();
            if (!string.IsNullOrEmpty(rootText))
            {
                ddl.Items.Add(new ListItem(rootText, rootValue));
            }
            // One query loads all categories and the recursion filters this table in memory, so
            // categories whose parent chain does not reach 0 never appear.
            DataTable dtb = dal.GetDataList("", "Order_Index ASC");
            AddItems(ddl, dtb, 0, 0);
        }

        private void AddItems(DropDownList ddl, DataTable dtb, int parentID, int level)
        {
            foreach (DataRow row in dtb.Select("Parent_ID=" + parentID, "Order_Index ASC"))
            {
                string name = System.Web.HttpUtility.HtmlDecode(row["Category_Name"].ToString());
                // Each level adds one full-width space before the branch mark; level 2, for
                // example, shows two spaces, then ├, then the name. Names are HTML-decoded first,
                // and the item value is the category id.
                ddl.Items.Add(new ListItem((level > 0 ? new string('　', level) + "├ " : "") + name, row["Category_ID"].ToString()));
                AddItems(ddl, dtb, Convert.ToInt32(row["Category_ID"]), level + 1);
            }
        }
    }
}
