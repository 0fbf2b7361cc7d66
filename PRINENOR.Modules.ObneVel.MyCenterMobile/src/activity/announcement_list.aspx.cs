/*
 * Lists released, non-deleted announcements of type 2 for mobile, with paging through plain GET
 * requests rather than callbacks. On a first request Page_Load builds the SQL condition from
 * optional dates, counts rows, and writes the count, page count, page size and condition into
 * hidden fields. The condition is protected with MachineKey so that the client can send it back
 * unchanged but cannot read or alter it. A later request with act=PageTo restores these values in
 * PageTo, renders one page through LoadMainData, and writes the repeater HTML as the whole
 * response.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Business.CorporateAffairs;

namespace PRINENOR.Modules.ObneVel.MyCenterMobile.activity
{
    /// <summary>
    /// 公告列表
    /// </summary>
    public partial class announcement_list : WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        Announcement announcement = new Announcement();
        private void Page_Load(object sender, EventArgs e)
        {
            #region 加载Request参数
            // Any act value turns the request into an asynchronous one; the normal page rendering
            // below is skipped.
            act = Request.QueryString["act"];
            if (!String.IsNullOrEmpty(act)) //  异步操作
            {
                // result stays false in this switch, so any act other than PageTo ends in
                // ResponseError with the "unknown value" text.
                Boolean result = false;
                String resultDesc = null;
                String customArg = String.Empty;

                switch (act)
                {
                    case "PageTo":
                        // Writes the rendered page HTML and ends the response, bypassing the
                        // ok/error helpers.
                        customArg = PageTo();
                        Response.Write(customArg);
                        Response.End();
                        return;
                    default:
                        resultDesc = "未知的参数值：act=" + act;
                        break;
                }
                if (result) ResponseOk();
                else ResponseError(resultDesc);
                return;
            }
            #endregion

            #region "非异步操作"
            if (!Page.IsPostBack)
            {
                base.SaveCurrentPageIndex(hfCurrPage);
                this.IfSearch = false;

                // Each enum is cast to int and formatted with "d", so the condition compares
                // against the numeric value as text.
                SqlCondition = "Row_State='" + ((int)PRINENOR.Modules.ObneVel.Core.Enums.Announcement.RowState.Normal).ToString("d") + "' AND Status='" + ((int)PRINENOR.Modules.ObneVel.Core.Enums.Announcement.Status.Released).ToString("d") + "' AND Announcement_Type='2'";

                string beginDate = Request.QueryString["begindate"];
                if (!String.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                {
                    // The begin date goes into the condition exactly as written in the URL, after
                    // checking that it parses as a date.
                    SqlCondition += " AND Release_Date>='" + beginDate + "'";
                    IfSearch = true;
                }

                string endDate = Request.QueryString["enddate"];
                if (!String.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                {
                    DateTime d1 = DateTime.Parse(endDate);
                    // The end bound is the day after, exclusive, so announcements released at any
                    // time on the end date are included.
                    string endDate2 = d1.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Release_Date<'" + endDate2 + "'";
                    IfSearch = true;
                }
                RdCnt = announcement.GetDataListCnt(SqlCondition);
                // The page count is derived from the total count and the page size, both of which
                // are stored for the client.
                PageCnt = GetPageCount(RdCnt, PageSize);

                // The client keeps the protected condition and sends it back as sqlCondition on
                // each PageTo request.
                hfSQLCondition.Value = ProtectCondition(SqlCondition);
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();
            }
            #endregion
        }

        /// <summary>
        /// 跳转方法：执行某一页的数据显示，查询条件由本页签发
        /// </summary>
        /// <returns></returns>
        public override string PageTo()
        {
            //得到目标页码
            int pageIndex = int.Parse(Request["pageIndex"]);

            // pageIndex, rdCnt and pageSize must be integer strings, or int.Parse throws.
            currPage = pageIndex;
            RdCnt = int.Parse(Request["rdCnt"]);
            PageSize = int.Parse(Request["pageSize"]);
            // Unprotect throws if the token was altered or was made under a different purpose; a
            // missing token is decoded as an empty string.
            SqlCondition = UnprotectCondition(Request["sqlCondition"]);

            string pageResult = null;

            LoadMainData(pageIndex, PageSize, SqlCondition, out pageResult);

            return pageResult;
        }

        /// <summary>
        /// The purpose string is this class's full name, so only this page's Unprotect call with
        /// the same purpose accepts the token.
        /// </summary>
        private static string ProtectCondition(string condition)
        {
            byte[] data = MachineKey.Protect(Encoding.UTF8.GetBytes(condition), typeof(announcement_list).FullName);
            // UrlTokenEncode gives URL-safe Base64 text, suitable for a hidden field or a query
            // string.
            return HttpServerUtility.UrlTokenEncode(data);
        }

        private static string UnprotectCondition(string token)
        {
            byte[] data = MachineKey.Unprotect(HttpServerUtility.UrlTokenDecode(token ?? string.Empty), typeof(announcement_list).FullName);
            return Encoding.UTF8.GetString(data);
        }

        /// <summary>
        /// The query reads the PageSize and SqlCondition properties that PageTo has just set; the
        /// pageSize and sqlCondition parameters are not used here.
        /// </summary>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;

            try
            {
                // Announcements with Is_SetTop come first, then the newest by RID.
                string OrderBy = "Is_SetTop DESC,RID DESC";

                DataTable dtbMain = announcement.GetDataList(
                    currPage, PageSize,
                    SqlCondition,
                    OrderBy);

                BindDataAndPager(currPage, dtbMain);

                PRINENOR.Utils.Control util = new PRINENOR.Utils.Control();
                // The result is the repeater rendered to an HTML string after binding.
                result = util.RenderControl(this.myRepeater);

                return true;
            }
            catch (Exception ex)
            {
                // On failure the exception text becomes the result, and PageTo writes it out as
                // the response.
                result = ex.Message;
                return false;
            }
        }

        protected override Repeater RpMainData
        {
            get
            {
                return myRepeater;
            }
        }
    }
}
