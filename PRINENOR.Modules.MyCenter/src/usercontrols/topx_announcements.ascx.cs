/*
 * Shows recent released announcements by building a filter for normal-state, released rows of type
 * 2 published within the last month. It fetches them through AnnouncementAssistant and binds them
 * to rpMain, hiding the repeater when none come back.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace PRINENOR.Modules.MyCenter.usercontrols
{
    public class topx_announcements : System.Web.UI.UserControl
    {
        protected Repeater rpMain;
        protected Label lblHidden;

        #region 全局性变量
        /// <summary>
        /// 显示顶端记录条数
        /// </summary>
        public int TopNumber
        {
            get { return _TopNumber; }
            set { _TopNumber = value; }
        }
        /// <summary>
        /// 排序条件(不含关键字ORDER BY)
        /// </summary>
        public string OrderBy
        {
            get { return _OrderBy; }
            set { _OrderBy = value; }
        }
        private int _TopNumber = 10;
        private string _OrderBy = "RID DESC";
        #endregion

        #region 页面初始化
        protected void Page_Load(object sender, EventArgs e)
        {
            // Any exception during the query or binding is swallowed, so a failure leaves the
            // control rendering without an error.
            try
            {
                DateTime today = DateTime.Today;
                // The cutoff is today minus one month; AddMonths clamps to a shorter month's last
                // day, so from the 31st it lands on the 30th when the previous month has 30 days.
                // The cutoff is written as yyyy-MM-dd in the invariant culture so the quoted date
                // does not depend on the server's locale.
                string where="Row_State='" + ((int)Membershop.Core.Enums.Announcement.RowState.Normal).ToString("d") + "' AND Status='" + ((int)Membershop.Core.Enums.Announcement.Status.Released).ToString("d") + "' AND Announcement_Type='2' AND Release_Date>'" + today.AddMonths(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) + "'";
                DataTable dt = new Membershop.Core.Business.CorporateAffairs.AnnouncementAssistant().GetTopXAnnouncementDataList(1, where, "RID DESC");

                if (dt != null && dt.Rows.Count>0)
                {
                    rpMain.DataSource = dt;
                    rpMain.DataBind();
                }
                else 
                {
                    // With no rows the repeater is hidden instead of bound, so no empty list
                    // markup appears.
                    rpMain.Visible = false;
                }
            }
            catch
            { }
        }
        #endregion
    }
}
