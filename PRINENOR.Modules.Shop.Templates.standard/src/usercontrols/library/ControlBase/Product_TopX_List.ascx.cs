/*
 * Binds up to TopNum products with Status '2' to a repeater found by the ID "rpMain". An extra
 * SQLCondition and a category filter can narrow the list. A leaf category is matched directly; any
 * other category is widened to every category whose Category_Path contains its ID. A category ID
 * that finds no category writes a notice into lblHidden instead of listing products. Two
 * subclasses fix SQLCondition so they list only new or only promotional recommended products.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Models.Commodity;

namespace PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase
{
    /// <summary>
    /// 产品列表的UC 2014-09-10
    /// </summary>
    public partial class Product_TopX_List : UserControlBase
    {
        public Product product = new Product();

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

        public string _DetailPage = "product_view.aspx";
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

        public string _OrderBy="Product_ID DESC";
        public string OrderBy
        {
            get { return _OrderBy; }
            set { _OrderBy = value; }
        }

        /// <summary>
        /// Virtual so that subclasses can supply a fixed filter. It is joined after "Status='2' AND
        /// ".
        /// </summary>
        public virtual string SQLCondition
        {
            get;
            set;
        }

        protected void Page_Load(object sender, EventArgs e)
        {

            string sqlCondition = "Status='2'";
            string order_ = this.OrderBy;

            // For example, "Is_Hot='1'" gives "Status='2' AND Is_Hot='1'".
            if (!string.IsNullOrEmpty(SQLCondition))
            {
                sqlCondition += " AND " + SQLCondition;
            }
            if (CategoryID != 0)
            {
                ProductCategory category = new ProductCategory();
                ProductCategoryInfo categoryInfo = category.GetEntity(CategoryID);

                //指定分类的ID的分类不存在时，不显示任何产品
                if (categoryInfo == null || categoryInfo.Category_ID == 0)
                {

                    // A null result and a result with Category_ID 0 both count as not found. When
                    // lblHidden exists, the message naming the ID goes there and the method
                    // returns before any query, leaving rpMain unbound.
                    Label lblHidden = this.FindControl("lblHidden") as Label;
                    if (lblHidden != null)
                    {
                        lblHidden.Text = "<div class='nodata'>CategoryID为 "+CategoryID.ToString()+" 的分类不存在！</div>";
                        return;
                    }
                }
                else if (categoryInfo.IsLastNode == 1)
                {
                    // A leaf category holds its products directly, so one equality test is enough.
                    sqlCondition = sqlCondition + " AND ProductCategory_ID=" + CategoryID.ToString();
                }
                else
                {
                    // Pipes around the ID make ID 3 match a path containing "|3|" but not "|13|"
                    // or "|31|". This picks up categories at any depth below this one.
                    List<ProductCategoryInfo> sonCategoryList = category.GetList("Category_Path LIKE '%|" + CategoryID.ToString() + "|%'", "Order_Index ASC");//所有分类
                    List<string> list = new List<string>();

                    foreach (var catInfo in sonCategoryList)
                    {
                        string tempCategory_ID = catInfo.Category_ID.ToString();
                        list.Add(tempCategory_ID);
                    }

                    // For example, matched categories 3, 7 and 8 give " AND ProductCategory_ID
                    // IN(3,7,8)".
                    string sqlCondition2 = " AND ProductCategory_ID IN(" + string.Join(",", list.ToArray()) + ")";
                    sqlCondition += sqlCondition2;

                }
            }

            // The sort is OrderBy, passed through order_.
            DataTable dt = product.GetTopXDataList(TopNum, sqlCondition, order_);

            Repeater rpMain = this.FindControl("rpMain") as Repeater;
            if (rpMain != null)
            {
                rpMain.DataSource = dt;
                rpMain.DataBind();
            }

        }
    }

    /// <summary>
    /// 新品列表的UC 2014-12-04
    /// </summary>
    public partial class Product_New_TopX_List : Product_TopX_List
    {
        /// <summary>
        /// Only the getter is overridden, so a value assigned to SQLCondition is stored by the
        /// inherited setter but never read. The list therefore always filters on Is_New and
        /// Is_Commend.
        /// </summary>
        public override string SQLCondition
        {
            get
            {
                return "Is_New='1' AND Is_Commend='1'";
            }
        }
    }
    /// <summary>
    /// 促销列表的UC 2014-12-04
    /// </summary>
    public partial class Product_Promotional_TopX_List : Product_TopX_List
    {
        /// <summary>
        /// As with the new-product list, assigned values are ignored, and only Is_Promotional and
        /// Is_Commend items are listed.
        /// </summary>
        public override string SQLCondition
        {
            get
            {
                return "Is_Promotional='1' AND Is_Commend='1'";
            }
        }
    }
}
