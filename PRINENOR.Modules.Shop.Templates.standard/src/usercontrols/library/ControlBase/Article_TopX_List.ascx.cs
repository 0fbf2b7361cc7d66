/*
 * Binds up to TopNum articles with Status '2' to a repeater found by the ID "rpMain", optionally
 * limited to CategoryID and sorted by OrderBy. With AutoShowFirstArticle on and no articleID in
 * the URL, it redirects to the current URL with the first listed article's ID added. This runs on
 * every load, postbacks included.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.Modules.Portal.Core.Business.CM;
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase
{
    /// <summary>
    /// 文章列表的UC 2014-09-10
    /// </summary>
    public partial class Article_TopX_List : UserControlBase
    {
        public Article article = new Article();

        public int _CategoryID;
        public int CategoryID
        {
            get { return _CategoryID; }
            set { _CategoryID = value; }
        }

        public int _MaxLength = 18;
        public int MaxLength
        {
            get { return _MaxLength; }
            set { _MaxLength = value; }
        }

        public int _TopNum = 10;
        public int TopNum
        {
            get { return _TopNum; }
            set { _TopNum = value; }
        }

        public string _DetailPage = "article_view.aspx";
        public string DetailPage
        {
            get { return _DetailPage; }
            set { _DetailPage = value; }
        }

        public string _Target = "_blank";
        public string Target
        {
            get { return _Target; }
            set { _Target = value; }
        }

        /// <summary>
        /// Puts articles with the highest Is_SetTop first, then the highest Article_ID.
        /// </summary>
        public string _OrderBy="Is_SetTop DESC,Article_ID DESC";
        public string OrderBy
        {
            get { return _OrderBy; }
            set { _OrderBy = value; }
        }

        /// <summary>
        /// Defaults to false, which turns off the redirect.
        /// </summary>
        public bool _AutoShowFirstArticle;

        public bool AutoShowFirstArticle
        {
            get { return _AutoShowFirstArticle; }
            set { _AutoShowFirstArticle = value; }
        }
        protected void Page_Load(object sender, EventArgs e)
        {

            string sqlCondition = "Status='2'";
            string order_ = this.OrderBy;
            // 0 lists all categories; the query string is not consulted.
            if (CategoryID != 0)
            {
                sqlCondition = sqlCondition + " AND Category_ID=" + CategoryID.ToString();
            }

            DataTable dt = article.GetTopXDataList(TopNum, sqlCondition, OrderBy);

            Repeater rpMain = this.FindControl("rpMain") as Repeater;
            if (rpMain != null)
            {
                rpMain.DataSource = dt;
                rpMain.DataBind();
            }

            if (_AutoShowFirstArticle)
            {
                int articleID = context.GetIntFromQueryString("articleID");
                // -1 is treated as no articleID given, and an empty list makes no redirect.
                if (articleID == -1 && dt != null && dt.Rows.Count > 0)
                {
                    articleID = int.Parse(dt.Rows[0]["Article_ID"].ToString());
                    // The full request URL keeps its existing query. For example, "…?categoryID=2"
                    // becomes "…?categoryID=2&articleID=9", and a URL without a query gets
                    // "?articleID=9".
                    string url_ = Request.Url.ToString();
                    if (url_.IndexOf("?") != -1)
                    {
                        url_ = url_ + "&articleID=" + articleID.ToString();
                    }
                    else
                    {
                        url_ = url_ + "?articleID=" + articleID.ToString();
                    }


                    // Passing true ends the response. The next request has articleID, so it lists
                    // without redirecting again.
                    Response.Redirect(url_, true);
                }
            }
        }
    }
}
