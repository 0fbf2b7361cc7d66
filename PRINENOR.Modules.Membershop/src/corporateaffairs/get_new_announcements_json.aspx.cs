/*
 * Loads the newest announcements for the current employee, using the EmployeeID from the base
 * page, and binds them into rpMain. The row count goes into the public totalCount, where the
 * page's markup can read it.
 */
using System;
using System.Web;
using PRINENOR.Utils;
using System.Data;
using System.Data.OleDb;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs;
using PRINENOR.FX.WebBase;

namespace PRINENOR.Modules.Membershop.corporateaffairs
{
    /// <summary>
    /// 加载当前员工的最新公告
    /// </summary>
    public class get_new_announcements_json : BasePage_Edit
    {
        protected System.Web.UI.WebControls.Repeater rpMain;

        protected void Page_Load(object sender, EventArgs e)
        {
            AnnouncementAssistant assistant = new AnnouncementAssistant();
            DataTable dt = assistant.GetNewAnnouncementDataList(this.EmployeeID);
            rpMain.DataSource = dt;
            rpMain.DataBind();
            // Set from the same table that was just bound, so it matches the rows shown.
            totalCount = dt.Rows.Count;
        }

        /// <summary>
        /// Stays 0 until Page_Load has run.
        /// </summary>
        public int totalCount = 0;
    }
}
