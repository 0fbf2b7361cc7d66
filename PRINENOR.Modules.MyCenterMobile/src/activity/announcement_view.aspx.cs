/*
 * Shows one announcement chosen by the RID query value. On the first request it loads the record
 * into the public announcementInfo field, where the page can read it, and ends the response with a
 * message when the record is missing. Otherwise it adds one to the stored hit count.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using Control = PRINENOR.Utils.Control;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs;
using PRINENOR.Modules.Membershop.Core.Models.CorporateAffairs;

namespace PRINENOR.Modules.MyCenterMobile.activity
{
    public partial class announcement_view : PRINENOR.Modules.MyCenterMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        //公告
        private Announcement announcement = new Announcement();
        //当前公告信息
        public AnnouncementInfo announcementInfo = new AnnouncementInfo();
        private int RID;

        private void Page_Load(object sender, System.EventArgs e)
        {
            RID = context.GetIntFromQueryString("RID");
            if (!Page.IsPostBack)
            {
                this.announcementInfo = this.announcement.GetEntity(RID);
                // A null result and an entity whose RID is 0 both count as missing. Response.End
                // stops the request here, so the hit update below never runs for them.
                if (this.announcementInfo == null || this.announcementInfo.RID == 0)
                {
                    this.Response.Write("该记录不存在或已经删除!");
                    this.Response.End();
                }

                try
                {
                    // Writes the hit count as the value just read plus one. Any exception is
                    // swallowed, so a failed counter update never stops the announcement from
                    // showing.
                    this.announcement.UpdateHis(RID.ToString(), this.announcementInfo.Hits + 1);
                }
                catch
                {
                }
            }  
        }
    }
}
