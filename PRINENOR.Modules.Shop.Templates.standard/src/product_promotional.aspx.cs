/*
 * Lists promotional products (status 2, flagged Is_Promotional) newest first, in pages of
 * pageSize. The first request builds the filter and sort, counts matches for the pager, renders
 * the navigation and binds the current page to the repeater. All of these live in ViewState, so a
 * postback repeats none of the queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Models;
using PRINENOR.Controls.Pager;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class product_promotional : PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage
    {
        ProductQuery product = new ProductQuery();
        /// <summary>
        /// Taken from the query string on every request and used only to carry categoryID through
        /// the paging links.
        /// </summary>
        private int categoryID;
        public int pageSize = 50;
        public int currPage = 1;

        #region encapsule data from & save into viewstate

        /// <summary>
        /// Casts straight from ViewState, so reading any of these before the first-request branch
        /// assigns it throws.
        /// </summary>
        public int RdCnt { get { return (int)this.ViewState["RdCnt"]; } set { this.ViewState["RdCnt"] = value; } }
        public string PageInfo { get { return this.ViewState["PageInfo"].ToString(); } set { this.ViewState["PageInfo"] = value; } }
        public string PageName { get { return this.ViewState["PageName"].ToString(); } set { this.ViewState["PageName"] = value; } }
        public string SqlCondition { get { return this.ViewState["SqlCondition"].ToString(); } set { this.ViewState["SqlCondition"] = value; } }
        public string KeyWords { get { return this.ViewState["KeyWords"].ToString(); } set { this.ViewState["KeyWords"] = value; } }
        public bool IfSearch { get { return (bool)this.ViewState["IfSearch"]; } set { this.ViewState["IfSearch"] = value; } }
        public string OrderBy { get { return this.ViewState["OrderBy"].ToString(); } set { this.ViewState["OrderBy"] = value; } }
        public Dictionary<string, string> queryParameterDict { get { return (Dictionary<string, string>)this.ViewState["QueryParameterDict"]; } set { this.ViewState["QueryParameterDict"] = value; } }
        #endregion

        #region page event
        protected void Page_Load(object sender, EventArgs e)
        {
            categoryID = context.GetIntFromQueryString("CategoryID");
            // Read before the postback check, so currPage is set on every request; -1 means no
            // usable value and falls back to page 1.
            this.currPage = context.GetIntFromQueryString("Page");
            if (this.currPage == -1)
            {
                this.currPage = 1;
            }

            if (!Page.IsPostBack)
            {
                this.IfSearch = false;
                this.SqlCondition = "Status='2' AND Is_Promotional='1'";
                this.OrderBy = "Product_ID DESC";
                queryParameterDict = new Dictionary<string, string>();


                // For example, categoryID 3 gives '<path>?categoryID=3&'; the trailing '&' leaves
                // room for further parameters in each paging link.
                PageName = Request.CurrentExecutionFilePath + "?categoryID=" + categoryID.ToString() + "&";
                Creator pageNavigationCreator = new PRINENOR.Controls.Pager.Creator();
                RdCnt = pageNavigationCreator.GetRdCnt(this.product.GetProductDataListCntByCategory(SqlCondition));
                // currPage is passed by ref so the pager may change it. LoadProducts reads the
                // field, so the pager's value decides which rows are fetched.
                PageInfo = pageNavigationCreator.ShowPageNavigation(ref currPage, RdCnt, pageSize, 10, PageName, "");

                LoadProducts(currPage);
            }
        }
        #endregion

        #region load data

        /// <summary>
        /// 加载商品
        /// </summary>
        private void LoadProducts(int currPage)
        {
            DataTable dtProduct = this.product.GetProductDataListByCategory(this.currPage, this.pageSize, SqlCondition, OrderBy);
            int resultCnt = dtProduct.Rows.Count;
            // An empty result hides rpProducts and shows a centred message in lblHidden, chosen by
            // IfSearch between the no-match and no-records text.
            if (resultCnt == 0)
            {
                this.rpProducts.Visible = false;
                if (this.IfSearch)
                {
                    this.lblHidden.Text = "<table width=100% height=200><tr><td align=center style='font-size:14px;'>没有找到符合查询条件的记录</td></tr></table>";
                }
                else
                {
                    this.lblHidden.Text = "<table width=100% height=200><tr><td align=center style='font-size:14px;'>暂无记录</td></tr></table>";
                }
            }
            else
            {
                this.rpProducts.DataSource = dtProduct;
                this.rpProducts.DataBind();
            }
        }
       

        #endregion
    }
}
