/*
 * Shows a single announcement chosen by the RID query value. On a first request it loads the
 * record into the public announcementInfo for the markup, ends with a message if the record is
 * missing, and raises the hit count by one, ignoring any failure of that update.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business.CorporateAffairs;
using PRINENOR.Modules.ObneVel.Core.Model.CorporateAffairs;

namespace PRINENOR.Modules.ObneVel.MyCenterMobile.activity
{
    public partial class announcement_view : WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        public AnnouncementInfo announcementInfo = new AnnouncementInfo();
        Announcement announcement = new Announcement();
        private int RID;
        private void Page_Load(object sender, EventArgs e)
        {
            // RID is read again on every request, postbacks included.
            RID = context.GetIntFromQueryString("RID");

            if (!Page.IsPostBack)
            {
                announcementInfo = announcement.GetEntity(RID);
                // A null result or an RID of 0 both count as missing, and the response ends with a
                // message.
                if (announcementInfo == null || announcementInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                    return;
                }

                try
                {
                    // Writes Hits + 1 from the loaded copy; an error here is swallowed so the
                    // announcement still displays.
                    announcement.UpdateHis(RID.ToString(), announcementInfo.Hits + 1);
                }
                catch
                {
                    //加持击数失败不影响公告调用
                }
            }
        }
    }
}
