/*
 * Builds a help-center menu: the child article categories of ParentID, each with its own articles.
 * On the first request it loads the categories and, in one query, every Status '2' article in
 * those categories into dtbArticleAll. rpMain_ItemDataBound then splits that table by category.
 * When AutoShowFirst is on and the URL has no article ID, the page redirects to itself with the
 * first article's ID, so the page opens on an article.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.Modules.Portal.Core.Business.CM;
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Shop.Templates.standard.usercontrols.biz
{
    /// <summary>
    /// 帮助中心o20.shop_help
    /// </summary>
    public partial class shop_help : UserControlBase
    {
        /// <summary>
        /// 0 means not set from markup; Page_Load then reads it from the "parentID" query value.
        /// </summary>
        public int _ParentID;

        private ArticleCategory category = new ArticleCategory();
        private Article article = new Article();

        private DataTable dtbCategory;
        private DataTable dtbArticleAll;

        public int ParentID
        {
            get { return _ParentID; }
            set { _ParentID = value; }
        }
        public string _Target = "_self";
        public string Target
        {
            get { return _Target; }
            set { _Target = value; }
        }

        /// <summary>
        /// Defaults to true, which turns on the redirect to the first article.
        /// </summary>
        private bool _AutoShowFirst = true;
        public bool AutoShowFirst
        {
            get { return _AutoShowFirst; }
            set { _AutoShowFirst = value; }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // A value set on the control is kept; only 0 falls back to the query string.
            if (ParentID == 0)
            {
                ParentID = context.GetIntFromQueryString("parentID");
            }

            // On postbacks neither table is loaded and nothing is bound here.
            if (!this.Page.IsPostBack)
            {
                dtbCategory = category.GetDataList("Parent_ID=" + ParentID.ToString(), "Order_Index ASC");

                List<string> categoryIDs = new List<string>();
                foreach (DataRow dr in dtbCategory.Rows)
                {
                    string categoryID = dr["Category_ID"].ToString();
                    categoryIDs.Add(categoryID);
                }

                string sqlCondition = "Status='2'";
                // With no child categories only the status filter applies. rpMain then has no
                // rows, so the loaded articles are never shown.
                if (categoryIDs.Count > 0)
                {
                    sqlCondition += " AND Category_ID IN(" + string.Join(",", categoryIDs.ToArray()) + ")";
                }

                // Ordering by Article_ID decides which article counts as first for the redirect
                // below.
                dtbArticleAll = article.GetDataList(sqlCondition, "Article_ID ASC");

                // Binding must come after dtbArticleAll is filled, because the ItemDataBound
                // handler reads it for every row.
                rpMain.DataSource = dtbCategory;
                rpMain.DataBind();


                if (AutoShowFirst)
                {
                    int articleID = context.GetIntFromQueryString("articleID");
                    // -1 is treated as no articleID in the URL. For example, parentID 3 with first
                    // article 17 redirects to "<page>?parentID=3&articleID=17". That request
                    // carries articleID, so it does not redirect again.
                    if (articleID == -1 && dtbArticleAll != null && dtbArticleAll.Rows.Count > 0)
                    {
                        articleID = Convert.ToInt32(dtbArticleAll.Rows[0]["Article_ID"]);
                        // Passing true ends the current response right after the redirect.
                        Response.Redirect(Request.CurrentExecutionFilePath + "?parentID=" + ParentID.ToString() + "&articleID=" + articleID.ToString(), true);
                    }
                }
            }
        }

        protected void rpMain_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {

                Repeater rpArticles = (Repeater)e.Item.FindControl("rpArticles");

                DataRowView drv = (DataRowView)e.Item.DataItem;
                int category_id = Convert.ToInt32(drv["Category_ID"]);

                // Filters the cached table by category. An empty result leaves rpArticles unbound,
                // because CopyToDataTable throws on no rows.
                DataRow[] childDrs = dtbArticleAll.Select("Category_ID=" + category_id.ToString(), "Article_ID ASC");
                if (childDrs != null && childDrs.Length > 0)
                {
                    var dt = childDrs.CopyToDataTable();
                    rpArticles.DataSource = dt;
                    rpArticles.DataBind();
                }
            }
        }
    }
}
