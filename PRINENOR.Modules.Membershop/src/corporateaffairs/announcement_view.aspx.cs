/*
 * Shows one announcement chosen by the RID query-string value and records that the current
 * employee viewed it. Page_Load reads the RID on every request. Only on the first load does it
 * fetch the entity into announcementInfo, stop with a message when the entity is missing, keep the
 * key in hfKey and register the view.
 */
using System;
using System.Web;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.CorporateAffairs;
using PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs;

namespace PRINENOR.Modules.Membershop.corporateaffairs
{
    /// <summary>
    /// 查看企业公告
    /// </summary>
    public class announcement_view : BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.HiddenField hfKey;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.RID = this.context.GetIntFromQueryString("RID");

            if (!Page.IsPostBack)
            {
                announcementInfo = this.announcement.GetEntity(this.RID);
                // A null result and an RID of 0 both count as missing. Response.End stops the
                // page, so nothing below runs.
                if (announcementInfo == null || announcementInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }

                hfKey.Value = announcementInfo.RID.ToString();//保存主表编号(RID)的值
              
                //阅读记录登记
                try
                {
                    new AnnouncementAssistant().AnnouncementViewReg(RID, base.EmployeeID, base.EmployeeName, base.ShopCode, base.ShopName, DateTime.Now);
                }
                catch
                {
                }
            }
        }

        private int RID;
        public AnnouncementInfo announcementInfo = new AnnouncementInfo();
        private PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs.Announcement announcement = new PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs.Announcement();
    }
}
