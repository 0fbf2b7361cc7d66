/*
 * Binds product tags to a repeater found by the ID "rpMain", sorted by OrderBy (Tag_ID ascending
 * by default). It calls GetDataList rather than a TopX query, so TopNum does not limit the rows
 * here. CategoryID, MaxLength, DetailPage and Target are not read in this code-behind either.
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
    /// 产品热门标签
    /// </summary>
    public partial class ProductTags : UserControlBase
    {
        public ProductTag tag = new ProductTag();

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

        public string _OrderBy="Tag_ID ASC";
        public string OrderBy
        {
            get { return _OrderBy; }
            set { _OrderBy = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string sqlCondition = "";
            string order_ = this.OrderBy;
            
            // The sort comes from OrderBy through order_; no row limit is passed.
            DataTable dt = tag.GetDataList(sqlCondition, order_);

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
