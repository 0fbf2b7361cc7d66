/*
 * Binds up to TopNum product categories to a repeater found by the ID "rpMain", sorted by OrderBy.
 * When a parent ID is known, only its children are listed. Unlike the article-category list, it
 * takes the parent from the "categoryID" query value when ParentID is 0. MaxLength, DetailPage and
 * Target are only held as settings for the page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Models.Commodity;

namespace PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase
{
    /// <summary>
    /// 产品分类列表的UC 2014-09-09
    /// </summary>
    public partial class ProductCategory_TopX_List : UserControlBase
    {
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

        public string _DetailPage = "product_list.aspx";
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

        public string _OrderBy="Order_Index ASC,Category_ID ASC";
        public string OrderBy
        {
            get { return _OrderBy; }
            set { _OrderBy = value; }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            
            string sqlCondition = "1>0";
            string order_ = this.OrderBy;
            // Replaces ParentID with the query value. Only a value of 0 after this step leaves the
            // list unfiltered.
            if (ParentID == 0)
            {
                ParentID = context.GetIntFromQueryString("categoryID");
            }
            if (_ParentID != 0)
            {
                // For example, categoryID=5 in the URL gives "1>0 AND Parent_ID=5".
                sqlCondition = sqlCondition + " AND Parent_ID=" + ParentID.ToString();
            }

            ProductCategory category = new ProductCategory();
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
