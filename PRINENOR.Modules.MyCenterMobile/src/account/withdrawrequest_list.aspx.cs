/*
 * Lists the logged-in member's withdrawal requests page by page. The first load builds
 * SqlCondition from the member ID and a Request_Date range, counts the matching rows, and stores
 * condition, count, page count and page size in hidden fields. The range is the last six months by
 * default, or begindate/enddate when the issearch query value is present. Later AJAX requests with
 * act=PageTo reply with the output of the pager base's PageTo. LoadMainData, which overrides that
 * base, fetches one page with the highest RID first, binds rpMain and returns its rendered HTML.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data; 
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using Control = PRINENOR.Utils.Control;
using PRINENOR.Modules.Membershop.Core.Business.Withdraw;
using System.Globalization;

namespace PRINENOR.Modules.MyCenterMobile.account
{
    public partial class withdrawrequest_list : PRINENOR.Modules.MyCenterMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        private WithdrawRequest request = new WithdrawRequest();
        //会员卡号
        private string memberID;

        private void Page_Load(object sender, System.EventArgs e)
        {
            string act = Request.QueryString["act"];
            // Any non-empty act is treated as an AJAX call. Only "PageTo" is handled, and any
            // other value gets an unknown-value error through ResponseError, which ends the
            // response.
            if (!string.IsNullOrEmpty(act))     //For AJAX POST
            {
                // Nothing here sets this flag to true, so an unhandled act always ends in
                // ResponseError.
                bool ifAjaxResulted = false;
                string errorInfo = null;
                string result = string.Empty;

                switch (act)
                {
                    case "PageTo":
                        result = PageTo();
                        Response.Write(result);
                        Response.End();
                        return;
                        
                }
                errorInfo = "未知的参数值：act=" + act;
                if (ifAjaxResulted)
                    this.ResponseOk();
                else this.ResponseError(errorInfo);
                return;
            }

            memberID = this.MemberID;
            // A missing member ID stops the page with an error text before any list work.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                //保存当前页索引
                this.SaveCurrentPageIndex(hfCurrPage);

                //加载数据列表
                IfSearch = false;
                // The member filter comes first, and each date condition is appended to it with "
                // AND ".
                this.SqlCondition = "MemberID='" + memberID + "'";
                if (Request.QueryString["issearch"] == null)
                {
                    //设置统计日期范围
                    DateTime dateToday = DateTime.Today;
                    DateTime beginDate = dateToday.AddMonths(-6);
                    DateTime endDate = DateTime.Today;
                    // Invariant culture keeps the yyyy-MM-dd format whatever the server culture
                    // is. endDate is not used on this default path.
                    string strBeginDate = beginDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Request_Date>='" + strBeginDate + "'";
                    IfSearch = true;
                    ltStatDateRange.Text = strBeginDate + " ~ 当前";
                }
                else
                {
                    //获取比较条件
                    string beginDate = Request.QueryString["begindate"];
                    // A begindate is appended only if IsDateTime accepts it. A rejected value is
                    // ignored but still appears in the range label.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Request_Date>='" + beginDate + "'";
                        IfSearch = true;
                    }
                    //获取比较条件
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime endDateTime = DateTime.Parse(endDate);
                        // Adding one day and comparing with '<' keeps requests made at any time on
                        // the end date.
                        string queryEndDate = endDateTime.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Request_Date<'" + queryEndDate + "'";
                        IfSearch = true;
                    }
                    // The label echoes raw query text, so both values are HTML-encoded. An empty
                    // enddate is shown as 当前.
                    ltStatDateRange.Text = HttpUtility.HtmlEncode(beginDate) + " ~ " + (string.IsNullOrEmpty(endDate) ? "当前" : HttpUtility.HtmlEncode(endDate));
                }

                //数据初始化
                RdCnt = request.GetDataListCnt(this.SqlCondition);
                // The page count is derived from the total rows and the page size by the pager
                // base's GetPageCount.
                PageCnt = this.GetPageCount(RdCnt, PageSize);
                // The hidden fields carry the list state to the client for the later PageTo
                // requests.
                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();
            }
        }

        #region IPager 成员

        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // On SQL2000, RID is cast to int so it sorts numerically. Other database versions
                // sort RID DESC directly.
                string order = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                // Uses this.PageSize and this.SqlCondition rather than the pageSize and
                // sqlCondition arguments.
                DataTable dt = request.GetDataList(currPage, this.PageSize, this.SqlCondition, order);
                this.BindDataAndPager(currPage, dt);

                // The rendered rpMain HTML is the reply. An exception returns its message instead,
                // together with false.
                result = new Control().RenderControl(this.rpMain);
                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Supplies rpMain to the base class's BindData and pager code.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return rpMain; }
        }
    }
}
