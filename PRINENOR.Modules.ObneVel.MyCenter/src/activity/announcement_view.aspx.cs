/*
 * Shows one announcement by the RID query value. On the first request it loads the record, or
 * stops with a message if none is found. It then stores the key in a hidden field and raises the
 * hit count by one.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Model.CorporateAffairs;
using PRINENOR.Modules.ObneVel.Core.Business.CorporateAffairs;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.MyCenter.WebBase;

namespace PRINENOR.Modules.ObneVel.MyCenter.activity
{
    public partial class announcement_view : BasePage_Edit
    {
        public AnnouncementInfo announcementInfo = new AnnouncementInfo();
        /// <summary>
        /// Business object that both reads the announcement and writes its hit count.
        /// </summary>
        Announcement announcement = new Announcement();

        private int RID;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.RID = this.context.GetIntFromQueryString("RID");
            if (!Page.IsPostBack)
            {
                this.announcementInfo = announcement.GetEntity(this.RID);
                // Both a null result and an entity whose RID is 0 count as missing; Response.End
                // stops the request, so the steps below never run on a missing record.
                if (this.announcementInfo == null || this.announcementInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }

                this.hfKey.Value = this.announcementInfo.RID.ToString();

                #region 更新点击数
                // The new hit count is the loaded value plus one, so a record read with 41 hits is
                // saved with 42; any failure is swallowed so the page still renders.
                try
                {
                    announcement.UpdateHis(this.RID.ToString(), this.announcementInfo.Hits + 1);
                }
                catch
                { }
                #endregion

            }
        }
    }

}
