/*
 * Loads one announcement by the RID query value for display and records that the current employee
 * viewed it. On the first request a missing record ends the response with a message. Otherwise the
 * key is copied to hfKey and the view is logged with employee, shop and current time.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.CorporateAffairs;
using PRINENOR.Modules.ObneVel.Core.Model.CorporateAffairs;

namespace PRINENOR.Modules.ObneVel.corporateaffairs
{
    public class announcement_view : BasePage_Edit
    {
        public AnnouncementInfo announcementInfo = new AnnouncementInfo();
        
        private int RID;

        protected HtmlForm Form1;
        protected HiddenField hfKey;

        private Announcement announcement = new Announcement();

        protected void Page_Load(object sender, EventArgs e)
        {
            RID = context.GetIntFromQueryString("RID");
            if (!Page.IsPostBack)
            {
                announcementInfo = this.announcement.GetEntity(RID);
                // Both a null result and an entity with RID 0 count as not found.
                if (announcementInfo == null || announcementInfo.RID == 0) { Response.Write("该记录不存在或已经删除!"); Response.End(); }

                hfKey.Value = announcementInfo.RID.ToString();

                //公告浏览登记
                try
                {
                    Core.Business.CorporateAffairs.AnnouncementAssistant aa = new Core.Business.CorporateAffairs.AnnouncementAssistant();
                    // Any error while logging the view is swallowed, so the announcement still
                    // renders.
                    aa.AnnouncementViewReg(RID, EmployeeID, EmployeeName, ShopCode, ShopName, DateTime.Now);
                }
                catch { }
                
            }
        }
    }
}
