/*
 * Lists the charge records of one member's point card page by page, filtered by operate date.
 * Page_Load checks the member ID and a numeric member_pointcardid. On the first request it builds
 * SqlCondition and the row count from the query string, defaulting to the last month when no
 * issearch flag is present. LoadMainData reads one page with that condition, and Act renders the
 * repeater for PageTo. btnSearch_Click redirects with the chosen values and issearch=1, so
 * Page_Load applies those values instead of the default.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Globalization;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.MyCenter.WebBase;

namespace PRINENOR.Modules.ObneVel.mycenter.memberinfo
{
    public partial class member_pointcard_consume_items : BasePage_EditList_Pager_NoFresh
    {
        private string memberID;

        /// <summary>
        /// Supplies both the count and the paged rows for the same SqlCondition.
        /// </summary>
        ChargeMaster chargeBook = new ChargeMaster();

        private void Page_Load(object sender, EventArgs e)
        {
            memberID = this.MemberID;
            if (string.IsNullOrEmpty(memberID))
            {
                this.Response.Write("参数[memberid]的值无效！");
                this.Response.End();
                // return keeps the rest of Page_Load from running once the message has been
                // written.
                return;
            }

            string member_pointcardid = context.GetStringFromQueryString("member_pointcardid");
            long pointCardID;
            // The card ID must parse as a long in invariant culture, so a blank value or one like
            // "12a" is rejected before it reaches the filter.
            if (string.IsNullOrEmpty(member_pointcardid) || !long.TryParse(member_pointcardid, NumberStyles.Integer, CultureInfo.InvariantCulture, out pointCardID))
            {
                this.Response.Write("参数[member_pointcardid]的值无效！");
                this.Response.End();
                return;
            }

            if (!this.Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // pointCardID is written back from the parsed long, so only its digits reach the
                // condition text.
                SqlCondition = "MemberID='" + memberID + "' AND Member_PointCardID=" + pointCardID.ToString(CultureInfo.InvariantCulture);

                // btnSearch_Click always sends issearch=1, so its absence means no search was
                // submitted and a default range applies.
                if (Request.QueryString["issearch"] == null)
                {
                    // The default start is one month before now, and no end bound is added;
                    // AddMonths clamps the day, so opening the page on the 31st gives the last day
                    // of a shorter previous month.
                    txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    string begindate = Request.QueryString["begindate"];
                    // An invalid date is ignored, leaving that side of the range open.
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        SqlCondition += " AND Operate_Date>='" + begindate + "'";
                        txtBeginDate.Text = begindate;
                        IfSearch = true;
                    }
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime dt = DateTime.Parse(enddate);
                        // Adding a day makes the end inclusive: end day D becomes Operate_Date
                        // before midnight of D+1.
                        string enddateStr = dt.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date<'" + enddateStr + "'";
                        txtEndDate.Text = enddate;
                        IfSearch = true;
                    }

                    // daterule only restores the dropdown selection; it never changes
                    // SqlCondition.
                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value, so the catch absorbs
                            // the resulting exception and the list stays cleared.
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                    }
                }

                RdCnt = chargeBook.GetDataListCnt(SqlCondition);
            }
        }

        private bool LoadMainData(int currPage)
        {
            try
            {
                // Newest Charge_ID first; under SQL2000 the column is cast to int for the sort.
                string sortString = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(Charge_ID as int) DESC" : "Charge_ID DESC";
                DataTable dt = chargeBook.GetDataList(currPage, PageSize, SqlCondition, sortString);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // The message goes into result, and false stops Act from rendering the repeater.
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
            string dateRule = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();

            // Only member_pointcardid is URL-encoded; memberID and the dates go in as they are,
            // and Page_Load validates the dates again.
            string querystring = "member_pointcardid=" + HttpUtility.UrlEncode(Request.QueryString["member_pointcardid"]) + "&memberid=" + memberID + "&begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + dateRule + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                querystring += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Ending the request here means the filter is rebuilt by a fresh non-postback
            // Page_Load with the new query string.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + querystring, true);
        }
    }
}
