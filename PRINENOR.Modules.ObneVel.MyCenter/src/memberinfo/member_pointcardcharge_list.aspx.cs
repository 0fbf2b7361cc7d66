/*
 * Lists a member's point card charge records page by page, optionally limited to a charge date
 * range. On the first request Page_Load builds a SQL filter from the member ID and the begindate
 * and enddate query values, then stores the row count. LoadMainData later reads one page with that
 * same filter, and Act renders the repeater when asked for a page. The search button does not
 * filter in place: it redirects with the dates in the query string, so Page_Load rebuilds the
 * filter on the next request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Globalization;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business.PointCard;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.MyCenter.WebBase;

namespace PRINENOR.Modules.ObneVel.mycenter.memberinfo
{
    public partial class member_pointcardcharge_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Member whose records are listed; it is read from MemberID on every request before
        /// anything else uses it.
        /// </summary>
        private string memberID;

        PointCardCharge charge = new PointCardCharge();

        private void Page_Load(object sender, EventArgs e)
        {
            memberID = this.MemberID;
            // Without a member ID there is nothing to filter on, so the request ends with a
            // message.
            if (string.IsNullOrEmpty(memberID))
            {
                this.Response.Write("参数[memberid]的值无效！");
                this.Response.End();
            }

            if (!this.Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // The filter always starts with the member, so a date range can only narrow that
                // member's records.
                SqlCondition = "MemberID='" + memberID + "'";

                string begindate = Request.QueryString["begindate"];
                // A date is added only if DataValidator accepts it; an invalid value is dropped
                // and the textbox stays empty.
                if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                {
                    SqlCondition += " AND Charge_Date>='" + begindate + "'";
                    txtBeginDate.Text = begindate;
                    IfSearch = true;
                }
                string enddate = Request.QueryString["enddate"];
                if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                {
                    DateTime dt = DateTime.Parse(enddate);
                    // One day is added and the bound is exclusive, so the whole end day counts:
                    // entering day D yields Charge_Date before midnight of D+1.
                    string enddateStr = dt.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Charge_Date<'" + enddateStr + "'";
                    txtEndDate.Text = enddate;
                    IfSearch = true;
                }

                // The count is taken once with the final filter; later page loads read
                // SqlCondition rather than the query string.
                RdCnt = charge.GetDataListCnt(SqlCondition);
            }
        }

        private bool LoadMainData(int currPage)
        {
            try
            {
                // Newest RID first; under SQL2000 the column is cast to int for the sort.
                string sortString = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable dt = charge.GetDataList(currPage, PageSize, SqlCondition, sortString);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // The message goes into result, and false tells Act not to render the repeater.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            string customValue;
            string strIDs;

            if (actName == "PageTo")
            {
                // pageIndex goes through int.Parse, so a non-numeric value throws here.
                if (!LoadMainData(int.Parse(pageIndex))) return;
                this.result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
            }
            else
            {
                // customArg carries the IDs before '$' and a value after it; an empty ID part ends
                // the response with an ERROR| message.
                customValue = customArg.Split('$')[1];
                strIDs = customArg.Split('$')[0];
                if (strIDs.Length == 0)
                {
                    this.Response.Write("ERROR|参数[ids]的长度为0!");
                    this.Response.End();
                }
            }
        }

        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }


        public void btnSearch_Click(Object sender, EventArgs e)
        {
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();

            // Dates go into the query string as typed; Page_Load validates them on the redirected
            // request.
            string querystring = "memberid=" + memberID + "&begindate=" + begindate + "&enddate=" + enddate;
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                querystring += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // The redirect ends this request, and the following GET runs Page_Load with IsPostBack
            // false, so the new filter and count are built.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + querystring, true);
        }
    }
}
