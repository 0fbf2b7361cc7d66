/*
 * Lists one member's point-card charge records, filtered by member and an optional date range, in
 * descending RID order. On the first request, Page_Load builds SqlCondition from the memberid,
 * begindate and enddate query values and stores the matching row count in RdCnt. Pages are then
 * fetched through Act with the "PageTo" action, which uses that condition to load one page and
 * returns the rendered repeater as result. Searching does not filter in place: btnSearch_Click
 * redirects to this page with the dates in the query string, so the filter always comes from the
 * URL.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business.PointCard;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using System.Globalization;


namespace PRINENOR.Modules.ObneVel.member.memberinfo
{
    /// <summary>
    /// 会员点卡充值记录
    /// </summary>
    public class member_pointcardcharge_list : BasePage_EditList_Pager_NoFresh
    {
        private string memberID;
        protected HtmlHead Head1;
        protected HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater myRepeater;
        protected HiddenField hfCurrPage;

        private PointCardCharge charge = new PointCardCharge();

        #region Properties
        #endregion

        #region Event Handler
        private void Page_Load(object sender, EventArgs e)
        {
            // memberid is read on every request, postbacks included, because btnSearch_Click needs
            // it to build the redirect; an empty value ends the response with an error text.
            memberID = context.GetStringFromQueryString("memberid");
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！"); Response.End();
            }

            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                // Single quotes are doubled so the member id stays inside the quoted SQL literal;
                // the date clauses below append to this base condition.
                SqlCondition = "MemberID='" + memberID.Replace("'", "''") + "'";
                string begindate = Request.QueryString["begindate"];
                if (!string.IsNullOrEmpty(begindate))
                {
                    if (DataValidator.IsDateTime(begindate))
                    {
                        // The begin date is re-formatted with the invariant culture, so the SQL
                        // text is always "yyyy-MM-dd HH:mm:ss" whatever format was typed; an
                        // invalid date is skipped and its box stays empty.
                        string beginTime = DateTime.Parse(begindate).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Charge_Date>='" + beginTime + "'";
                        txtBeginDate.Text = begindate;
                        IfSearch = true;
                    }
                }

                string enddate = Request.QueryString["enddate"];
                if (!string.IsNullOrEmpty(enddate))
                {
                    if (DataValidator.IsDateTime(enddate))
                    {
                        DateTime myDate = DateTime.Parse(enddate);
                        // The upper bound is exclusive and moved one day forward, so an end date
                        // of day D gives Charge_Date < D+1 at midnight and a record at 23:59 on D
                        // still matches.
                        string endDay = myDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Charge_Date<'" + endDay + "'";
                        txtEndDate.Text = enddate;
                        IfSearch = true;
                    }
                }

                // The count uses the same condition as the page queries, so the pager total agrees
                // with the rows shown.
                RdCnt = charge.GetDataListCnt(SqlCondition);
            }
        }


 
        #endregion

        #region Private Method
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL Server 2000 RID is cast to int before sorting; otherwise it is sorted as
                // stored. Both orders are descending.
                string strOrder = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000)
                                      ? "cast(RID as int) DESC"
                                      : "RID DESC";

                DataTable myDT = charge.GetDataList(currPage, this.PageSize, SqlCondition, strOrder);

                BindDataAndPager(currPage, myDT);
                return true;
            }
            catch (Exception ex)
            {
                // The error text is left in result, and false tells Act to skip rendering so the
                // message is not overwritten.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region Page Action
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                // pageIndex must be an integer string, or Int32.Parse throws.
                if (!LoadMainData(Int32.Parse(pageIndex)))
                    return;
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }
            // Any other action expects customArg in the form "ids$params"; without a '$' the index
            // [1] throws.
            string params_str = customArg.Split('$')[1];
            string listID = customArg.Split('$')[0];
            if (listID.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!"); Response.End();
            }
        }
        #endregion

        #region Page Event
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();

            // The dates are passed on exactly as typed; Page_Load validates them after the
            // redirect.
            string param = "memberid=" + memberID + "&begindate=" + begindate + "&enddate=" + enddate;

            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                param += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // A pagesize from the current URL is carried over so the page size survives the
            // search, and endResponse true stops this request.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + param, true);
        }
        #endregion

        #region 业务相关
        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }
        #endregion
    }
}
