/*
 * Binds up to TopNum friend links with Status '2' to a repeater found by the ID "rpMain". It sorts
 * by Order_Index, then LinkItem_ID, unless OrderBy is changed. MaxLength is only held as a setting
 * for the page. This runs on every load, postbacks included.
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
    /// 友情链接列表的UC 2014-09-10
    /// </summary>
    public partial class Friendlink_TopX_List : UserControlBase
    {
        public FriendlinkItem friendlink = new FriendlinkItem();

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

        public string _OrderBy="Order_Index ASC,LinkItem_ID ASC";
        public string OrderBy
        {
            get { return _OrderBy; }
            set { _OrderBy = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {


            string sqlCondition = "Status='2'";
            string order_ = this.OrderBy;
            // 0 lists links from every category; the query string is not consulted.
            if (CategoryID != 0)
            {
                sqlCondition = sqlCondition + " AND Category_ID=" + CategoryID.ToString();
            }

            DataTable dt = friendlink.GetTopXDataList(TopNum, sqlCondition, OrderBy);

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
