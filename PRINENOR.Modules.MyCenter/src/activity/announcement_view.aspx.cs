/*
 * Shows one announcement chosen by the RID query value and counts the view. The first load fetches
 * the record, ends the response when it is missing, stores its RID in a hidden field and writes
 * back Hits plus one. The hit update reads and then writes, and any failure in it is ignored so
 * the page still shows.
 */
using System;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Models.CorporateAffairs;
using PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs;

namespace PRINENOR.Modules.MyCenter.activity
{
    public class announcement_view : BasePage
    {

        private int RID;
        private Announcement announcement = new Announcement();
        public AnnouncementInfo announcementInfo = new AnnouncementInfo();

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.HiddenField hfKey;

        protected void Page_Load(object sender, EventArgs e)
        {
            //RID值读取
            RID = context.GetIntFromQueryString("RID");

            if (!Page.IsPostBack)
            {
                announcementInfo = announcement.GetEntity(RID);
                // Either a null result or an entity with RID 0 is treated as a missing or deleted
                // record.
                if (announcementInfo == null || announcementInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }
                //设置隐藏域值RID
                hfKey.Value = announcementInfo.RID.ToString();

                #region 访问次数更新
                try
                {
                    // The new count comes from the value just loaded, e.g. Hits 41 is written as
                    // 42.
                    announcement.UpdateHis(RID.ToString(), announcementInfo.Hits + 1);

                }
                catch
                { }
                #endregion



            }
        }
    }
}
