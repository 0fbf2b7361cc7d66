/*
 * Renders the product category menu from a single read of the category table. Page_Load loads
 * every category ordered by Order_Index and binds the top-level ones (Parent_ID=0) to two
 * repeaters. The item-bound handler of the second repeater then fills each item's nested
 * rpSubMenus with that category's direct children. Those children are filtered from the cached
 * dtbCategoryAll, so the handler depends on Page_Load setting it before DataBind runs.
 */
namespace PRINENOR.Modules.Shop.Admin.sysmanage.refresh_source
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using PRINENOR.Modules.Shop.Core.Business.Commodity;


    public partial class product_menus : System.Web.UI.Page
    {
        Product product = new Product();
        ProductCategory category = new ProductCategory();
        /// <summary>
        /// Holds all categories, kept so that child lookups in the item-bound handler need no
        /// further queries.
        /// </summary>
        DataTable dtbCategoryAll;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            dtbCategoryAll = category.GetDataList("", "Order_Index ASC");
            DataRow[] arrCategories = dtbCategoryAll.Select("Parent_ID=0", "Order_Index ASC");
            // CopyToDataTable throws on an empty row set, so when there are no top-level
            // categories neither repeater is bound.
            if (arrCategories != null && arrCategories.Length > 0)
            {
                DataTable dtb = arrCategories.CopyToDataTable<DataRow>();
                this.rpTopestMenus.DataSource = dtb;
                this.rpTopestMenus.DataBind();

                this.rpTopestMenus2.DataSource = dtb;
                this.rpTopestMenus2.DataBind();
            }
        }

        protected void rpTopestMenus2_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items carry no data row, so only data items are
            // handled.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Repeater rpSubMenus = (Repeater)e.Item.FindControl("rpSubMenus");
                DataRowView drv = (DataRowView)e.Item.DataItem;
                int categoryId = Convert.ToInt32(drv["Category_ID"]);
                byte isLastNode = Convert.ToByte(drv["IsLastNode"]);
                // Categories flagged as last nodes get no submenu. Categories that have no
                // children also leave rpSubMenus unbound.
                if (isLastNode != 1)
                {
                    DataRow[] arrCategories = dtbCategoryAll.Select("Parent_ID=" + categoryId.ToString(), "Order_Index ASC");
                    if (arrCategories != null && arrCategories.Length > 0)
                    {
                        DataTable dtb = arrCategories.CopyToDataTable<DataRow>();
                        rpSubMenus.DataSource = dtb;
                        rpSubMenus.DataBind();
                    }
                }
            }
        }
    }
}
