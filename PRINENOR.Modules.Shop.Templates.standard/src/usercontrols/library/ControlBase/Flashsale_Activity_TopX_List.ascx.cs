/*
 * Binds up to TopNum flash-sale activities with Activity_Status '1' to a repeater found by the ID
 * "rpMain", sorted by OrderBy (by default the earliest start first). Activity_Type can narrow the
 * list by how each activity's dates compare with the current time. This runs on every load,
 * postbacks included.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.Modules.Shop.Core.Business.Operation.Flashsale;
using PRINENOR.Modules.Shop.Core.Models.Operation.Flashsale;

namespace PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase
{
    /// <summary>
    /// 活动信息的UC 2014-09-10
    /// </summary>
    public partial class Flashsale_Activity_TopX_List : UserControlBase
    {
        public Activity activty = new Activity();

        public int _TopNum = 10;
        public int TopNum
        {
            get { return _TopNum; }
            set { _TopNum = value; }
        }

        public string _DetailPage = "flashsale_view.aspx";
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

        public string _OrderBy="Activity_Begin_Date ASC";
        public string OrderBy
        {
            get { return _OrderBy; }
            set { _OrderBy = value; }
        }


        //0-全部；1-进行中；2-未开始；3-已结束
        public string Activity_Type
        {
            set;
            get;
        }

        protected void Page_Load(object sender, EventArgs e)
        {

            string sqlCondition = "Activity_Status='1'";
            string order_ = this.OrderBy;
            // "1" keeps activities with begin ≤ now ≤ end, "2" keeps those with begin > now, and
            // "3" keeps those with end < now. An empty value, "0" or any other value adds no date
            // filter. An activity ending exactly at the current minute counts as running, not
            // ended.
            if (!string.IsNullOrEmpty(Activity_Type))
            {
                // Invariant culture keeps this text the same on every server locale.
                string nowStr = DateTime.Now.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);

                if (Activity_Type == "1")
                {
                    sqlCondition = sqlCondition + " AND Activity_Begin_Date<='" + nowStr + "' AND Activity_End_Date>='" + nowStr + "'";
                }
                else if (Activity_Type == "2")
                {
                    sqlCondition = sqlCondition + " AND Activity_Begin_Date>'" + nowStr + "'";
                }
                else if (Activity_Type == "3")
                {
                    sqlCondition = sqlCondition + " AND Activity_End_Date<'" + nowStr + "'";
                }
            }

            DataTable dt = activty.GetTopXDataList(TopNum, sqlCondition, OrderBy);

            // The repeater is optional; without it nothing is bound.
            Repeater rpMain = this.FindControl("rpMain") as Repeater;
            if (rpMain != null)
            {
                rpMain.DataSource = dt;
                rpMain.DataBind();
            }

        }
    }

}
