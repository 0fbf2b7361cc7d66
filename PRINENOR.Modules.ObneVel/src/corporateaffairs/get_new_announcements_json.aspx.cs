/*
 * Binds the announcements that GetNewAnnouncementDataList returns for the current employee to a
 * repeater and exposes their number in totalCount.
 */
using System;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.CorporateAffairs;
using System.Data;

namespace PRINENOR.Modules.ObneVel.corporateaffairs
{
    public class get_new_announcements_json : BasePage_Edit
    {
        /// <summary>
        /// Stays 0 until Page_Load has bound the rows.
        /// </summary>
        public int totalCount = 0;

        protected System.Web.UI.WebControls.Repeater myRepeater;

        protected void Page_Load(object sender, EventArgs e)
        {
            //获取人可查看的公告列表
            AnnouncementAssistant aa = new AnnouncementAssistant();
            DataTable dt = aa.GetNewAnnouncementDataList(this.EmployeeID);
            myRepeater.DataSource = dt;
            myRepeater.DataBind();
            totalCount = dt.Rows.Count;
        }
    }
}
