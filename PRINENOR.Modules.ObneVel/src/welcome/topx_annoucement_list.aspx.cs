/*
 * On the first request, asks AnnouncementAssistant for the top 10 announcements in the normal row
 * state and released status, ordered by RID descending, and binds them to the repeater. On any
 * exception, the response is replaced by an error message and ended.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Business.CorporateAffairs;

namespace PRINENOR.Modules.ObneVel.welcome
{
    public partial class topx_annoucement_list : BasePage
    {
        private AnnouncementAssistant announcementAssistant = new AnnouncementAssistant();

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                try
                {

                    // The enum members are cast to int and formatted with "d" as plain decimal
                    // digits inside quoted SQL literals.
                    string sqlCondition = "Row_State='" + ((int)PRINENOR.Modules.ObneVel.Core.Enums.Announcement.RowState.Normal).ToString("d") + "' AND Status='" + ((int)PRINENOR.Modules.ObneVel.Core.Enums.Announcement.Status.Released).ToString("d") + "'";
                    DataTable dtResult = this.announcementAssistant.GetTopXAnnouncementDataList(10, sqlCondition, "RID DESC");
                    myRepeater.DataSource = dtResult;
                    myRepeater.DataBind();

                }
                catch (Exception ex)
                {
                    Response.Write("加载公共失败：" + ex.Message);
                    Response.End();
                }
            }
        }
    }
}
