/*
 * Shows the reader list for one announcement, chosen by the rid query value. Page_Load stops on an
 * invalid rid and, on the first request, clears the filter. Act answers the PageTo call by loading
 * the full reader list through LoadMainData and returning the rendered repeater HTML in result.
 */
using System;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.CorporateAffairs;
using PRINENOR.Utils;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace PRINENOR.Modules.ObneVel.corporateaffairs
{
    public class announcement_reader_list : BasePage_EditList_NoFresh
    {
        /// <summary>
        /// Announcement key from rid; -1 is what the check below treats as missing or invalid.
        /// </summary>
        private int masterID;
        protected HtmlHead Head1;
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected Repeater myRepeater;

        private void Page_Load(object sender, EventArgs e)
        {
            this.masterID = this.context.GetIntFromQueryString("rid");
            // Any request with an invalid rid ends here, postback or not.
            if (this.masterID == -1) { Response.Write("参数bookid的值无效！"); Response.End(); }
            if (!Page.IsPostBack)
            {
                SqlCondition = "";
                IfSearch = true;
            }
        }
        private Announcement announcement = new Announcement();
        /// <summary>
        /// No paging: the whole reader list for masterID is bound, whatever page was asked for. On
        /// an exception the message goes to result and false makes Act skip rendering.
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                System.Data.DataTable dtSource = announcement.GetReaderDataList(masterID);
                BindData(dtSource);
                return true;

            }
            catch (Exception ex) { result = "绑定数据时发生异常：" + ex.Message; return false; }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                if (!LoadMainData()) return;
                this.result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
            }
            else
            {
                // Other actions expect customArg as ids$rids and end with an ERROR reply when the
                // ids part is empty.
                string rids = customArg.Split('$')[1];
                string ids = customArg.Split('$')[0];
                if (ids.Length == 0) { Response.Write("ERROR|参数[ids]的长度为0!"); Response.End(); }
            }
        }

        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }
    }
}
