/*
 * Shows a paged list of new products. On the first request Page_Load stores the SQL condition and
 * sort order in view state, asks the pager for the total count and the navigation HTML, and then
 * LoadProducts binds the current page of rows to rpProducts. If that page is empty, a message goes
 * into lblHidden instead. The page number is read from the Page query value on every request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Templates.standard.ClassLibrary;
using BasePage = PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Models.Commodity;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class product_new : BasePage
    {
        ProductQuery product = new ProductQuery();
        public int pageSize = 50;
        /// <summary>
        /// Page numbers start at 1. Page_Load replaces this value from the query string, and the
        /// pager may change it through ref.
        /// </summary>
        public int currPage = 1;
        private int categoryID;

        /// <summary>
        /// The view state properties below cast without null checks, so each must be set before it
        /// is read. Page_Load sets all of them except KeyWords on the first request.
        /// </summary>
        public int RdCnt
        {
            get { return (int)ViewState["RdCnt"]; }
            set { ViewState["RdCnt"] = value; }
        }

        public string PageInfo
        {
            get { return ViewState["PageInfo"].ToString(); }
            set { ViewState["PageInfo"] = value; }
        }

        public string PageName
        {
            get { return ViewState["PageName"].ToString(); }
            set { ViewState["PageName"] = value; }
        }

        public string SqlCondition
        {
            get { return ViewState["SqlCondition"].ToString(); }
            set { ViewState["SqlCondition"] = value; }
        }

        public string KeyWords
        {
            get { return ViewState["KeyWords"].ToString(); }
            set { ViewState["KeyWords"] = value; }
        }

        public bool IfSearch
        {
            get { return (bool)ViewState["IfSearch"]; }
            set { ViewState["IfSearch"] = value; }
        }

        public string OrderBy
        {
            get { return ViewState["OrderBy"].ToString(); }
            set { ViewState["OrderBy"] = value; }
        }

        public Dictionary<string, string> queryParameterDict
        {
            get { return (Dictionary<string, string>)ViewState["QueryParameterDict"]; }
            set { ViewState["QueryParameterDict"] = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            this.categoryID = context.GetIntFromQueryString("CategoryID");
            // -1 marks a missing or invalid Page value, which falls back to the first page.
            this.currPage = context.GetIntFromQueryString("Page");

            if (this.currPage == -1)
            {
                this.currPage = 1;
            }

            if (!this.Page.IsPostBack)
            {
                this.IfSearch = false;
                // This raw SQL fragment goes to both the count query and the list query, so both
                // see the same filter.
                this.SqlCondition = "Status='2' AND Is_New='1'";
                this.OrderBy = "Product_ID DESC";
                this.queryParameterDict = new Dictionary<string, string>();

                // Ends with & so the pager can append its own query parameter. The categoryID read
                // above is used only here and not in the SQL condition.
                this.PageName = Request.CurrentExecutionFilePath + "?categoryID=" + this.categoryID.ToString() + "&";

                PRINENOR.Controls.Pager.Creator p = new PRINENOR.Controls.Pager.Creator();
                this.RdCnt = p.GetRdCnt(this.product.GetProductDataListCntByCategory(this.SqlCondition));
                // currPage is passed by ref, and whatever value the pager leaves in it is the page
                // LoadProducts fetches next.
                this.PageInfo = p.ShowPageNavigation(ref this.currPage, this.RdCnt, this.pageSize, 10, this.PageName, "");
                this.LoadProducts(this.currPage);
            }
        }

        /// <summary>
        /// Fetches one page of rows using the stored condition and order and binds them. When the
        /// page is empty it hides the repeater and shows a message instead.
        /// </summary>
        private void LoadProducts(int currPage)
        {
            System.Data.DataTable dataTable = this.product.GetProductDataListByCategory(this.currPage, this.pageSize, this.SqlCondition, this.OrderBy);
            int rdCnt = dataTable.Rows.Count;

            if (rdCnt == 0)
            {
                this.rpProducts.Visible = false;

                if (this.IfSearch == true)
                {
                    this.lblHidden.Text = "<table width=100% height=200><tr><td align=center style='font-size:14px;'>没有找到符合查询条件的记录</td></tr></table>";
                }
                else
                {
                    this.lblHidden.Text = "<table width=100% height=200><tr><td align=center style='font-size:14px;'>暂无记录</td></tr></table>";
                }
                return;
            }
            else
            {
                this.rpProducts.DataSource = dataTable;
                this.rpProducts.DataBind();
            }
        }
    }
}
