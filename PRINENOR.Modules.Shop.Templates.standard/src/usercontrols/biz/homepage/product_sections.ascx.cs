/*
 * Renders the homepage product sections: one rpMain row for each top-level category marked for the
 * homepage, each with a bar of links to its child categories and up to ten products. Page_Load
 * loads the full category table once into dtbCategoryAll and binds rpMain. rpMain_ItemDataBound
 * then runs once per bound row and filters that same in-memory table, so it depends on Page_Load
 * having filled it first. Products are those with Status '2' and Is_Commend '1'. For a leaf
 * category they are matched on its own ID; for any other category they are matched on every
 * category whose Category_Path contains its ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace PRINENOR.Modules.Shop.Templates.standard.usercontrols.biz.homepage
{
    /// <summary>
    /// 自动按大类显示产品的UC 2014-09-09
    /// </summary>
    public partial class product_sections : UserControlBase
    {
        private Product product = new Product();
        private ProductCategory category = new ProductCategory();
        /// <summary>
        /// Holds every category row, ordered by Order_Index. Each ItemDataBound call filters it
        /// with DataTable.Select instead of querying the store again.
        /// </summary>
        private DataTable dtbCategoryAll;

        protected void Page_Load(object sender, EventArgs e)
        {
            dtbCategoryAll = category.GetDataList("", "Order_Index ASC");

            //一级分类的列表
            DataRow[] drs = dtbCategoryAll.Select("Parent_ID=0 AND Is_ShowInHomepage='1'", "Order_Index ASC");
            // Select returns an empty array when nothing matches, and CopyToDataTable throws on an
            // empty sequence, so the length check guards it. With no match, rpMain is left unbound
            // and renders no rows.
            if (drs != null && drs.Length > 0)
            {
                var dt = drs.CopyToDataTable();
                rpMain.DataSource = dt;
                rpMain.DataBind();
            }
        }

        protected void rpMain_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items carry no DataItem, so only data rows are filled.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                //Literal
                Literal literalChilds = (Literal)e.Item.FindControl("literalChildCategories");
                //Repeater
                Repeater rpProducts = (Repeater)e.Item.FindControl("rpProducts");

                //DataRowView
                DataRowView drv = (DataRowView)e.Item.DataItem;
                int category_id = Convert.ToInt32(drv["Category_ID"]);
                // A value of 1 picks the direct product filter below. Any other value goes to the
                // Category_Path search.
                byte IsLastNode = Convert.ToByte(drv["IsLastNode"]);
                
                //二级分类
                DataRow[] childDrs = dtbCategoryAll.Select("Parent_ID=" + category_id.ToString(), "Order_Index ASC");
                if (childDrs != null && childDrs.Length > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (var childDr in childDrs)
                    {
                        // Every child link is written with a leading " | ", and a final "全部商品"
                        // link to the parent category is added after them. For example, children 5
                        // and 6 of category 2 give " | <a…5>…</a> | <a…6>…</a> | <a…2>全部商品</a>".
                        sb.Append(" | <a href='product_list.aspx?categoryID=" + childDr["Category_ID"].ToString() + "' target='_blank'>" + childDr["Category_Name"].ToString() + "</a>");
                    }
                    sb.Append(" | <a href='product_list.aspx?categoryID=" + category_id.ToString() + "' target='_blank'>全部商品</a>");
                    string value_ = sb.ToString();
                    // Drops only the first separator, so the example above starts at the link for
                    // child 5.
                    if (value_.StartsWith(" | "))
                    {
                        value_ = value_.Remove(0, " | ".Length);
                    }
                    literalChilds.Text = value_.ToString();
                }
                else
                {
                    // A category without children shows just the "全部商品" link to itself.
                    literalChilds.Text = "<a href='product_list.aspx?categoryID=" + category_id.ToString() + "' target='_blank'>全部商品</a>";
                }

                //产品的列表
                string sqlCondition = "Status='2' AND Is_Commend='1'";
                if (IsLastNode == 1)
                {
                    // A leaf category holds its products directly, so a single equality test is
                    // enough.
                    sqlCondition += " AND ProductCategory_ID=" + category_id.ToString();

                }
                else
                {
                    // The ID is wrapped in pipes so that ID 2 matches a path containing "|2|" but
                    // not "|12|" or "|21|". This picks up categories at any depth whose path
                    // passes through this one.
                    DataRow[] allCategoryCrs = dtbCategoryAll.Select("Category_Path LIKE '%|" + category_id.ToString() + "|%'", "Order_Index ASC");//所有分类
                    if (allCategoryCrs != null)
                    {
                        List<string> list = new List<string>();

                        foreach (var catDr in allCategoryCrs)
                        {
                            string tempCategory_ID = catDr["Category_ID"].ToString();
                            list.Add(tempCategory_ID);
                        }

                        // When no path matches, no IN clause is added, and the query keeps only
                        // the status and recommend conditions.
                        if (list.Count > 0)
                        {
                            string sqlCondition2 = " AND ProductCategory_ID IN(" + string.Join(",", list.ToArray()) + ")";
                            sqlCondition += sqlCondition2;
                        }
                    }
                }
                {

                    // Takes the first 10 products by Order_Index and binds them to this row's own
                    // nested rpProducts.
                    DataTable dtbProducts = product.GetTopXDataList(10, sqlCondition, "Order_Index ASC");
                    rpProducts.DataSource = dtbProducts;
                    rpProducts.DataBind();
                }
            }
        }

    }
}
