/*
 * Shows the reviews of one product page by page, optionally filtered by star rating. Page_Load
 * validates productID, loads the product for the markup and builds an SQL condition from the
 * product and the pjlx filter. It keeps that condition in view state with the sort order and uses
 * the pager for the total count and navigation HTML. BindData then binds the current page to
 * rpMain. All of this runs only on the first request.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Templates.standard.ClassLibrary;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using BasePage = PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class product_reviews : BasePage
    {
        /// <summary>
        /// Public for the markup, and replaced by the loaded product on the first request.
        /// </summary>
        public ProductInfo productInfo = new ProductInfo();

        public Product product = new Product();

        ProductReview review = new ProductReview();
        /// <summary>
        /// Twenty reviews per page.
        /// </summary>
        public int pageSize = 20;
        public int currPage = 1;
        public int productID;

        /// <summary>
        /// Like the other view state properties here, this cast fails if it is read before
        /// Page_Load has set it.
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

        protected void Page_Load(object sender, EventArgs e)
        {
            this.productID = context.GetIntFromQueryString("productID");

            // -1 is the value treated as a missing or invalid productID, and Response.End stops
            // the page.
            if (this.productID == -1)
            {
                Response.Write("参数[productID]的值无效！");
                Response.End();
            }

            this.currPage = context.GetIntFromQueryString("Page");

            if (this.currPage == -1)
            {
                this.currPage = 1;
            }

            if (!this.Page.IsPostBack)
            {
                this.productInfo = this.product.GetEntity(this.productID);

                // A null entity or one with Product_ID 0 counts as not found.
                if (this.productInfo == null || this.productInfo.Product_ID == 0)
                {
                    Response.Write("该商品不存在或已删除！");
                    Response.End();
                }

                this.IfSearch = false;
                // productID is an int, so it is appended to the SQL text directly.
                this.SqlCondition = "Status='2' AND Product_ID=" + this.productID.ToString();
                this.OrderBy = "RID DESC";
                
                string pjlx = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["pjlx"]);
                // pjlx selects a star filter: h adds stars above 3, z adds exactly 3 and c adds
                // below 3, while any other value adds no filter. For example, pjlx=c with
                // productID 7 gives Status='2' AND Product_ID=7 AND Product_Stars<3.
                if (pjlx == "h")
                {
                    this.SqlCondition += " AND Product_Stars>3";
                }
                else if (pjlx == "z")
                {
                    this.SqlCondition += " AND Product_Stars=3";
                }
                else if (pjlx == "c")
                {
                    this.SqlCondition += " AND Product_Stars<3";
                }

                // pjlx goes into the link base only when it is one of the three recognised values,
                // so the navigation keeps the same filter; for example, productID=7&pjlx=h&.
                this.PageName = Request.CurrentExecutionFilePath + "?productID=" + this.productID.ToString() + "&" + ((pjlx == "h" || pjlx == "z" || pjlx == "c") ? "pjlx=" + pjlx + "&" : "");

                PRINENOR.Controls.Pager.Creator p = new PRINENOR.Controls.Pager.Creator();
                this.RdCnt = p.GetRdCnt(this.review.GetDataListCnt(this.SqlCondition));
                // currPage goes in by ref, and the value the pager leaves in it is the page
                // BindData loads.
                this.PageInfo = p.ShowPageNavigation(ref this.currPage, this.RdCnt, this.pageSize, 10, this.PageName, "");
                this.BindData(this.currPage);
            }
        }

        /// <summary>
        /// Loads one page of reviews with the stored condition and order. An empty page hides
        /// rpMain and writes a message into lblHidden instead.
        /// </summary>
        private void BindData(int currPage)
        {
            System.Data.DataTable dataTable = this.review.GetDataList(this.currPage, this.pageSize, this.SqlCondition, this.OrderBy);
            
            int rdCnt = dataTable.Rows.Count;

            if (rdCnt == 0)
            {
                this.rpMain.Visible = false;

                if (this.IfSearch == true)
                {
                    this.lblHidden.Text = "<table width=100% height=200><tr><td align=center style='font-size:14px;'>没有找到符合查询条件的记录</td></tr></table>";
                }
                else
                {
                    this.lblHidden.Text = "<table width=100% height=200><tr><td align=center style='font-size:14px;'>暂无评论</td></tr></table>";
                }
                return;
            }
            else
            {
                this.rpMain.DataSource = dataTable;
                this.rpMain.DataBind();
            }
        }
    }
}
