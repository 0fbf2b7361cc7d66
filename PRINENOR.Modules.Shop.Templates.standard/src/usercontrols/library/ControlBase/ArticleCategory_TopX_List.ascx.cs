/*
 * Binds up to TopNum article categories to a repeater found by the ID "rpMain", sorted by OrderBy.
 * When ParentID is set, only its children are listed. This runs on every load, postbacks included.
 * MaxLength, DetailPage and Target are only held as settings for the page.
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
    /// 文章分类列表的UC 2014-09-10
    /// </summary>
    public partial class ArticleCategory_TopX_List : UserControlBase
    {
        /// <summary>
        /// 0 lists categories under any parent; there is no query-string fallback here.
        /// </summary>
        public int _ParentID;
        public int ParentID
        {
            get { return _ParentID; }
            set { _ParentID = value; }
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

        public string _DetailPage = "article_list.aspx";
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
        /// Passed unchanged as the sort clause.
        /// </summary>
        public string _OrderBy="Order_Index ASC,Category_ID ASC";
        public string OrderBy
        {
            get { return _OrderBy; }
            set { _OrderBy = value; }
        }
        protected void Page_Load(object sender, EventArgs e)
        {

            // "1>0" is a condition that every row passes, so each filter can be added with " AND
            // …". For example, ParentID 4 gives "1>0 AND Parent_ID=4".
            string sqlCondition = "1>0";
            string order_ = this.OrderBy;
            if (_ParentID != 0)
            {
                sqlCondition = sqlCondition + " AND Parent_ID=" + ParentID.ToString();
            }

            ArticleCategory category = new ArticleCategory();
            DataTable dt = category.GetTopXDataList(TopNum, sqlCondition, OrderBy);

            // The repeater is optional; without it the query still runs but nothing is bound.
            Repeater rpMain = this.FindControl("rpMain") as Repeater;
            if (rpMain != null)
            {
                rpMain.DataSource = dt;
                rpMain.DataBind();
            }

        }
    }
}
