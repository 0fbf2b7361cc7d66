/*
 * Lists one member's withdrawal records and runs in two modes. With an act query value, the
 * request is an Ajax call: "PageTo" writes the base pager's output and ends the response, and any
 * other value gets an error. Without act, the first load builds a filter from the member ID and
 * optional begin and end dates. It then counts the matching rows, works out the page count, copies
 * this state into hidden fields and stores the amount total in ViewState. The base pager calls
 * LoadMainData to fetch a page, bind the repeater and return its HTML.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.MyCenterMobile.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Charge;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Utils;
using System.Data;

namespace PRINENOR.Modules.ObneVel.MyCenterMobile.mainbiz.memberinfo
{
    /// <summary>
    /// 会员余额提现申请记录列表
    /// </summary>
    public partial class member_withdraw_list : BasePage_EditList_Pager_NoFresh_Model1
    {
        /// <summary>
        /// One business object per page instance, shared by the count, total and page queries
        /// below.
        /// </summary>
        private WalletWithdraw walletWithdraw = new WalletWithdraw();
        private string memberID;

        /// <summary>
        /// 提现金额累计
        /// </summary>
        protected decimal TotalAmount
        {
            // A missing ViewState entry is null and Convert.ToDecimal(null) gives 0, so reading
            // before the first-load total is set returns 0.
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }


        private void Page_Load(object sender, System.EventArgs e)
        {
            
            // A non-empty act marks an Ajax request, and every path in this branch returns before
            // the normal page load runs.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {//Ajax异步数据调用
                bool succeeded = false;
                string strErrInfo = null;
                string responseData = string.Empty;

                switch (act)
                {
                    case "PageTo":
                        // PageTo is inherited, and its string becomes the whole response body.
                        responseData = this.PageTo();
                        Response.Write(responseData);
                        Response.End();
                        return;
                }

                // Reached only when act matched no case, so succeeded stays false and the error
                // branch runs.
                strErrInfo = "未知的参数值：act=" + act;
                if (succeeded)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(strErrInfo);
                }
                return;
            }


            memberID = this.MemberID;
            // An empty member ID stops the request with a message instead of a list.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            //一般页面数据加载
            if (!Page.IsPostBack)
            {
                // Filter, count and paging state are set only on the first GET and copied into
                // hidden fields.
                this.SaveCurrentPageIndex(this.hfCurrPage);
                IfSearch = false;

                // The member clause always comes first, and each date clause is appended with AND.
                this.SqlCondition = "MemberID='" + memberID + "'";

                string begindate = Request.QueryString["begindate"];
                // The begin date is added only if IsDateTime accepts it, and it is an inclusive
                // lower bound.
                if (!string.IsNullOrEmpty(begindate) && PRINENOR.Utils.DataValidator.IsDateTime(begindate))
                {
                    this.SqlCondition += ("" + " AND Withdraw_Date>='" + begindate + "'");
                    IfSearch = true;
                }
                string enddate = Request.QueryString["enddate"];
                if (!string.IsNullOrEmpty(enddate) && PRINENOR.Utils.DataValidator.IsDateTime(enddate))
                {
                    DateTime tmpEndate = DateTime.Parse(enddate);
                    // An end date of day D becomes "< D+1" at midnight, so rows at any time on D
                    // still match; the invariant culture keeps the yyyy-MM-dd text the same
                    // whatever the server culture is.
                    string nextds = tmpEndate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.SqlCondition += ("" + " AND Withdraw_Date<'" + nextds + "'");
                    IfSearch = true;
                }

                // The count and the total use the same condition as the list, so all three
                // describe the same rows.
                this.RdCnt = this.walletWithdraw.GetDataListCnt(SqlCondition);
                this.PageCnt = GetPageCount(this.RdCnt, this.PageSize);

                hfSQLCondition.Value = this.SqlCondition;
                hfRdCnt.Value = this.RdCnt.ToString();
                hfPageCnt.Value = this.PageCnt.ToString();
                hfPageSize.Value = this.PageSize.ToString();

                decimal tmpTotalAmount = 0.0M;
                // The total covers every matching row, not only the rows on the current page.
                this.walletWithdraw.GetTotalAmount(SqlCondition, out tmpTotalAmount);
                this.TotalAmount = tmpTotalAmount;
            }

        }

        #region Impliment the Abstract methords of the parent class 'BasePage_EditList_Pager_NoFresh_Model1'

        /// <summary>
        /// 加载列表信息
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlCondition"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            // The out parameter must be assigned on every path, including the catch.
            result = null;
            try
            {
              // Newest records come first; on SQL2000 the cast sorts RID as a number, so 10
              // follows 9 instead of sorting as text.
              string strRIDOrder = "RID DESC";

                //如果是在SQL2000，那么加 cast(RID as int)
                if (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000)
                    strRIDOrder = "cast(RID as int) DESC";

                // Fetches only the rows for currPage.
                DataTable dataList = this.walletWithdraw.GetDataList(currPage, this.PageSize, this.SqlCondition, strRIDOrder);
                this.BindDataAndPager(currPage, dataList);

                // The rendered repeater markup is handed back as the result string.
                result = new Utils.Control().RenderControl(this.myRepeater);
                return true;
            }
            catch (Exception exp)
            {
                // On failure the exception message replaces the markup and false is returned.
                result = exp.Message;
                return false;
            }
        }

        /// <summary>
        /// Gives the base pager access to the page's repeater.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return myRepeater;
            }
        }
        #endregion 
    }
}
