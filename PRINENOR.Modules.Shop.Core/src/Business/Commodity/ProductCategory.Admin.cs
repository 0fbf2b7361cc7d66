/*
 * Fills a DropDownList with the category tree. It loads every category once, then recursively adds
 * the children of each parent, starting from Parent_ID 0. Options therefore appear depth first,
 * with siblings ordered by Order_Index, and the optional root item comes first.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;

namespace PRINENOR.Modules.Shop.Core.Business.Commodity
{
    public partial class ProductCategory
    {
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
            // The whole table is read in a single query, and the recursion then filters it in
            // memory with DataTable.Select.
            AddItems(ddl, GetDataList("", "Order_Index ASC"), 0, 0);
        }

        private void AddItems(DropDownList ddl, DataTable dtb, int parentID, int level)
        {
            foreach (DataRow row in dtb.Select("Parent_ID=" + parentID, "Order_Index ASC"))
            {
                // Top-level names are shown as they are. A name at level 2 gets two full-width
                // spaces and then "├ " in front of it.
                ddl.Items.Add(new ListItem((level > 0 ? new string('　', level) + "├ " : "") + row["Category_Name"], row["Category_ID"].ToString()));
                AddItems(ddl, dtb, Convert.ToInt32(row["Category_ID"]), level + 1);
            }
        }
    }
}
