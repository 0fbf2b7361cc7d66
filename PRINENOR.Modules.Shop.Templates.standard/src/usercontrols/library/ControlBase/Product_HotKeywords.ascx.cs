/*
 * Binds up to TopNum hot keywords with Keywords_Type '1' to a repeater found by the ID "rpMain".
 * By default the most-searched keywords come first by Keywords_SearchCnt, with ties ordered by
 * Order_Index descending. This runs on every load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.Modules.Shop.Core.Business.Operation;
using PRINENOR.Modules.Shop.Core.Models.Operation;


namespace PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase
{
    /// <summary>
    /// 产品热门关键词的UC 2015-1-17
    /// </summary>
    public partial class Product_HotKeywords : UserControlBase
    {

        public int _TopNum = 10;
        public int TopNum
        {
            get { return _TopNum; }
            set { _TopNum = value; }
        }

        public string _OrderBy = "Keywords_SearchCnt DESC,Order_Index DESC";
        public string OrderBy
        {
            get { return _OrderBy; }
            set { _OrderBy = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string sqlCondition = "Keywords_Type='1'";
            string order_ = this.OrderBy;
            HotKeywords hotKeywords = new HotKeywords();
            // OrderBy reaches the query through order_.
            DataTable dt = hotKeywords.GetTopXDataList(TopNum, sqlCondition, order_);

            Repeater rpMain = this.FindControl("rpMain") as Repeater;
            if (rpMain != null)
            {
                rpMain.DataSource = dt;
                rpMain.DataBind();
            }

        }
    }
}
