/*
 * Lists published articles a page at a time, optionally narrowed by category and a title keyword
 * from the query string. On the first request Page_Load builds a SQL condition and a paging-link
 * base, and stores them in ViewState together with the record count and navigation HTML. BindData
 * then fetches the current page into the repeater, or shows an empty-result message.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;

using PRINENOR.Controls.Pager;
using PRINENOR.Modules.Portal.Core.Business.CM;
using PRINENOR.Modules.Shop.Templates.standard.ClassLibrary;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    /// <summary>
    /// Summary description for article_list
    /// </summary>
    public partial class article_list : BasePage
    {
        int categoryID = -1;

        #region 页面参数

        /// <summary>
        /// 记录总数
        /// </summary>
        public int RdCnt
        {
            // The value is unboxed straight from ViewState, so reading it before Page_Load has set
            // it throws. The other properties here behave the same way.
            get { return (int)ViewState["RdCnt"]; }
            set { ViewState["RdCnt"] = value; }
        }

        /// <summary>
        /// 分页样式
        /// </summary>
        public string PageInfo
        {
            get { return ViewState["PageInfo"].ToString(); }
            set { ViewState["PageInfo"] = value; }
        }

        /// <summary>
        /// 翻页的链接地址
        /// </summary>
        public string PageName
        {
            get { return ViewState["PageName"].ToString(); }
            set { ViewState["PageName"] = value; }
        }

        /// <summary>
        /// 查询条件
        /// </summary>
        public string SqlCondition
        {
            get
            {
                return ViewState["SqlCondition"].ToString();
            }
            set
            {
                ViewState["SqlCondition"] = value;
            }
        }

        /// <summary>
        /// 查询关键字
        /// </summary>
        public string KeyWords
        {
            get
            {
                return ViewState["KeyWords"].ToString();
            }
            set
            {
                ViewState["KeyWords"] = value;
            }
        }

        public bool IfSearch
        {
            get
            {
                return (bool)ViewState["IfSearch"];
            }
            set
            {
                ViewState["IfSearch"] = value;
            }
        }

        public string OrderBy
        {
            get { return ViewState["OrderBy"].ToString(); }
            set { ViewState["OrderBy"] = value; }
        }

        #endregion

        Article article = new Article(); //Business Object

        public int pageSize = 20;
        public int currPage = 1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // A value of -1 is treated as absent, meaning no category filter and page 1.
            categoryID = context.GetIntFromQueryString("CategoryID");
            currPage = context.GetIntFromQueryString("Page");
            if (currPage == -1)
            {
                currPage = 1;
            }

            // Filters and paging are built only on the first request, while postbacks keep the
            // ViewState values and do not rebind.
            if (!IsPostBack)
            {
                IfSearch = false;

                //默认查询条件和排序条件
                SqlCondition = "Status='2'";
                OrderBy = "Is_SetTop DESC,Article_ID DESC";
                // The link base ends in '?', so the first parameter is appended without '&'. For
                // example, category 5 gives 'article_list.aspx?categoryID=5'.
                PageName = this.Request.CurrentExecutionFilePath + "?";

                if (categoryID != -1)
                {
                    SqlCondition += " AND Category_ID=" + categoryID.ToString();
                    PageName += "categoryID=" + categoryID.ToString();
                }

                

                //关键字查询
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    // After the injection filter, single quotes are doubled for the SQL literal.
                    // For example, 'tea' adds " AND Title LIKE '%tea%'", while the link gets the
                    // URL-encoded form.
                    SqlCondition += " AND Title LIKE '%" + keywords.Replace("'", "''") + "%'";
                    PageName += "&keywords=" + Server.UrlEncode(keywords);
                }

                Creator PC = new Creator();
                // The total count must come first because the navigation needs it. currPage is
                // passed by ref, so ShowPageNavigation may change it before BindData uses it.
                RdCnt = PC.GetRdCnt(article.GetDataListCnt(SqlCondition));
                PageInfo = PC.ShowPageNavigation(ref currPage, RdCnt, pageSize, 10, PageName, "");
                BindData(currPage);
            }
        }

        /// <summary>
        /// The query uses the field this.currPage together with the stored condition and order.
        /// </summary>
        private void BindData(int currPage)
        {
            DataTable dtbArtilces = article.GetDataList(this.currPage, pageSize, SqlCondition, OrderBy);
            int rdCnt = dtbArtilces.Rows.Count;
            // An empty page hides the repeater and fills lblHidden instead, and IfSearch picks
            // between the no-match and no-records messages.
            if (rdCnt == 0)
            {
                this.rpMain.Visible = false;
                if (IfSearch)
                {
                    lblHidden.Text = "<table width=100% height=200><tr><td align=center style='font-size:14px;'>没有找到符合查询条件的记录</td></tr></table>";
                }
                else
                {
                    lblHidden.Text = "<table width=100% height=200><tr><td align=center style='font-size:14px;'>暂无记录</td></tr></table>";
                }
            }
            else
            {
                rpMain.DataSource = dtbArtilces;
                rpMain.DataBind();
            }
        }
             
        
    }
}
