/*
 * Shows the logged-in member's account book as a paged list. The first GET builds a SQL condition
 * from the member ID and the optional begindate and enddate query values, counts the matching rows
 * and derives the page count. It writes the condition, counts, page size and member ID into hidden
 * fields. Later requests with act=PageTo go through the base class's PageTo, which calls
 * LoadMainData to bind one page of rows to the repeater and return its rendered HTML.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Business;

namespace PRINENOR.Modules.ObneVel.MyCenterMobile.mainbiz.memberinfo
{
    public class member_accountbook_list : WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        PRINENOR.Modules.ObneVel.Core.Business.Member member = new PRINENOR.Modules.ObneVel.Core.Business.Member();
        private String memberID;

        protected HtmlForm Form1;
        protected Repeater myRepeater;
        protected HiddenField hfRdCnt;
        protected HiddenField hfPageSize;
        protected HiddenField hfPageCnt;
        protected HiddenField hfCurrPage;
        protected HiddenField hfSQLCondition;
        protected HiddenField hfCustomArgs;

        #region 接收客户端请求

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!String.IsNullOrEmpty(act))
            {
                bool ifOk = false;
                string result = null;
                string responseData = String.Empty;
                // Matching is case-sensitive: only the exact "PageTo" is handled, and any other
                // value ends in ResponseError with the unknown-parameter message.
                switch (act)
                {
                    case ("PageTo"):
                        responseData = PageTo();
                        Response.Write(responseData);
                        Response.End();
                        return;
                    default:
                        result = "未知的参数值：act=" + act;
                        break;
                }
                //输出
                if (ifOk)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(result);
                }
                return;
            }

            memberID = MemberID;
            // Without a logged-in member ID the request stops with an error text before any query
            // is built.
            if (String.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                // Every condition starts with the member filter, so the date filters only narrow
                // this member's records.
                SqlCondition = "MemberID='" + memberID + "'";

                String temValue;
                //start time
                temValue = Request.QueryString["begindate"];
                if (!String.IsNullOrEmpty(temValue))
                {
                    // A value that fails the date check is dropped and no date filter is added for
                    // it.
                    if (DataValidator.IsDateTime(temValue))
                    {
                        SqlCondition = SqlCondition + " AND Operate_Date>='" + temValue + "'";
                        IfSearch = true;
                    }
                }
                //end time
                temValue = Request.QueryString["enddate"];
                if (!String.IsNullOrEmpty(temValue))
                {
                    if (DataValidator.IsDateTime(temValue))
                    {
                        DateTime endDate = DateTime.Parse(temValue);
                        // The end date is inclusive: it becomes an exclusive bound one day later,
                        // so an end date of day D keeps records from any time on D.
                        String endDateStr2 = endDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        SqlCondition = SqlCondition + " AND Operate_Date<'" + endDateStr2 + "'";
                        IfSearch = true;
                    }
                }

                //存放于记录总数
                RdCnt = member.GetAccountBookDataListCnt(SqlCondition, memberID);
                //计算页数
                PageCnt = GetPageCount(RdCnt, PageSize);

                //处理附加参数
                hfSQLCondition.Value = SqlCondition;
                // These hidden fields carry the paging state to the client for later PageTo
                // requests.
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();
                hfCustomArgs.Value = memberID;
            }
        }
        #endregion

        /// <summary>
        /// Queries one page using MemberID and the SqlCondition and PageSize properties, binds it
        /// through BindDataAndPager, then renders the repeater to an HTML string returned in
        /// result; on an exception result holds the message and false is returned.
        /// </summary>
        protected override bool LoadMainData(int currPage, int pageSize, String sqlCondition, out String result)
        {
            result = null;
            try
            {
                String memberID = MemberID;
                String orderByCondition = "RID DESC";
                if (DBConfig.DBVersion == DBVersion.SQL2000)
                {
                    // When DBConfig reports SQL2000, RID is cast to int so rows sort by numeric
                    // value, e.g. 10 before 9 in descending order.
                    orderByCondition = "cast(RID as int) DESC";
                }
                DataTable dt = member.GetAccountBookDataList(currPage, PageSize, memberID, SqlCondition, orderByCondition);
                BindDataAndPager(currPage, dt);

                PRINENOR.Utils.Control userControl = new PRINENOR.Utils.Control();
                result = userControl.RenderControl(myRepeater);

                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Lets the base class reach the repeater that BindDataAndPager fills.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }
    }
}
