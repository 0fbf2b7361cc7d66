/*
 * Lists the top-up records for one member's point cards page by page, highest RID first, filtered
 * by charge date. Page_Load rejects a missing memberid. On the first GET it builds SqlCondition
 * from the member plus an optional begindate and enddate, and stores the row count in RdCnt. There
 * is no default date window, so a plain visit lists all of the member's records. btnSearch_Click
 * redirects with the date boxes in the query string, and Act with "PageTo" loads the requested
 * page through LoadMainData.
 */
using System;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.PointCard;

namespace PRINENOR.Modules.Membershop.member.memberinfo
{
    /// <summary>
    /// 会员点卡充值流水查看
    /// </summary>
    public partial class member_pointcardcharge_list : BasePage_EditList_Pager_NoFresh
    {
        private PRINENOR.Modules.Membershop.Core.Business.PointCard.PointCardCharge charge = new PRINENOR.Modules.Membershop.Core.Business.PointCard.PointCardCharge();
        private string memberID;
        /// <summary>
        /// 页面加载
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            this.memberID = context.GetStringFromQueryString("memberid");

            // Response.End stops the request, so no query runs without a member ID.
            if (string.IsNullOrEmpty(this.memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                //根据请求进行数据加载和页面展示
                IfSearch = false;
                // Doubling single quotes keeps the ID inside the SQL literal, so a'b becomes
                // 'a''b'.
                SqlCondition = "MemberID='" + memberID.Replace("'", "''") + "'";

                //开始时间搜索条件
                string beginDate = Request.QueryString["begindate"];
                // A begin date that DataValidator rejects is silently ignored, and the box stays
                // empty.
                if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                {
                    SqlCondition += " AND Charge_Date>='" + beginDate + "'";
                    txtBeginDate.Text = beginDate;
                    IfSearch = true;
                }

                //结束时间搜索条件
                string endDate = Request.QueryString["enddate"];
                if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                {
                    // The end date is moved one day forward with a strict less-than, so records at
                    // any time on the chosen day are included.
                    DateTime dt = DateTime.Parse(endDate);
                    string tempEndDate = dt.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Charge_Date<'" + tempEndDate + "'";

                    txtEndDate.Text = endDate;
                    IfSearch = true;
                }

                //记录总数
                RdCnt = charge.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// 加载表格数据
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                //分页提升性能
                string orderBy = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000) ? "cast(RID as int) DESC" : "RID DESC";

                DataTable dtMain = charge.GetDataList(currPage, PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, dtMain);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")//分页
            {
                // int.Parse throws on a non-numeric page index; on a load failure, result keeps
                // the error text set by LoadMainData.
                if (!LoadMainData(int.Parse(pageIndex)/*当前页的pageIndex*/)) { return; }
                result = new Control().RenderControl(this.rpMain);
                return;
            }

            ///单条数据删除
            string cmd = customArg.Split('$')[1];
            // customArg has the form "ids$command"; the line above throws when it holds no '$'.
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                this.Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] idArray = ids.Split(',');
            string idInSql = string.Empty;//用于in条件的ID

            switch (cmd)
            {
                default: return;
            }
        }

        /// <summary>
        /// 高级搜索，使用搜索功能后，页面会刷新并进行搜索
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            // The redirect is a fresh GET, so Page_Load's first-load branch reapplies these dates;
            // pagesize is kept only when the current URL has one.
            string url = "memberid=" + this.memberID + "&begindate=" + beginDate + "&enddate=" + endDate;
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }
        /// <summary>
        /// 要显示数据的Repeater
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return this.rpMain; }
        }
    }//cls_end
}
