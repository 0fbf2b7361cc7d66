/*
 * Lists a member's in-shop consumption records page by page, each with its item lines. On a first,
 * non-ajax load, Page_Load builds a SQL filter from the member ID, the in-shop consume type and a
 * date range. The range is six months back by default, or comes from the begindate/enddate query
 * values. Page_Load then counts the matching rows and keeps the filter, record count, page count
 * and page size in hidden fields. LoadMainData loads one page of master rows, then all their item
 * rows in one query, and binds rpMain, whose ItemDataBound handler gives each master row its own
 * items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using M = PRINENOR.BizComponents.Member.API.Member;

namespace PRINENOR.Modules.MyCenterMobile.entityshop
{
    public partial class member_consume_list : PRINENOR.Modules.MyCenterMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        private string memberID;
        /// <summary>
        /// Item rows for every master row on the current page. LoadMainData fills it and
        /// rpMain_ItemDataBound reads it during binding, so it must be loaded before
        /// BindDataAndPager runs.
        /// </summary>
        private DataTable dtbItemsAll;

        private void Page_Load(object sender, EventArgs e)
        {
            #region Ajax请求处理

            // A non-empty act marks an ajax call, which is answered and ends here without running
            // the page setup below.
            string act = Request.QueryString["act"];
            if (!String.IsNullOrEmpty(act))
            {
                bool success = false;
                string errorInfo = null;
                string rmsg = string.Empty;
                switch (act)
                {
                    // PageTo writes and ends the response itself, so success and errorInfo play no
                    // part for it.
                    case "PageTo":
                        rmsg = PageTo();
                        Response.Write(rmsg);
                        Response.End();
                        return;
                    default:
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }

                // Only the default branch reaches this point, with success still false, so an
                // unknown act is always reported through ResponseError.
                if (success)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(errorInfo);
                }
                return;
            }

            #endregion


            memberID = MemberID;
            // An empty member ID ends the response with an error message before any filter is
            // built.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                this.SaveCurrentPageIndex(hfCurrPage);
                this.IfSearch = false;
                // The base filter limits rows to this member and to ConsumeInMemberShop, written
                // as its integer value in quotes. The date clauses below are appended to it with
                // AND.
                this.SqlCondition = "MemberID='" + memberID + "' AND Consume_Type='" + ((int)MemberConsumeTransaction.ConsumeType.ConsumeInMemberShop).ToString("d") + "'";

                //日期筛选、路由统计菜单
                if (Request.QueryString["issearch"] == null)
                {
                    //无搜索请求，默认显示6个月的数据
                    DateTime today = DateTime.Today;
                    // Without issearch, only a lower bound six months before today is added, so
                    // every row up to now is included and IfSearch becomes true.
                    DateTime begindate6Months = today.AddMonths(-6);
                    DateTime enddate = DateTime.Today;
                    string bdate6Months = begindate6Months.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Consume_Date>='" + bdate6Months + "'";
                    this.IfSearch = true;

                    ltStatDateRange.Text = bdate6Months + " ~ 当前";
                }
                else
                {
                    string begindate = Request.QueryString["begindate"];
                    // Each bound is added only when its query value passes the date check, so a
                    // missing or malformed value leaves that side of the range open.
                    if (!string.IsNullOrEmpty(begindate) && PRINENOR.Utils.DataValidator.IsDateTime(begindate))
                    {
                        SqlCondition += " AND Consume_Date>='" + begindate + "'";
                        this.IfSearch = true;
                    }
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && PRINENOR.Utils.DataValidator.IsDateTime(enddate))
                    {
                        // The end day is made exclusive by moving it one day forward. An end day D
                        // becomes Consume_Date < D+1, so rows at any time on day D still match.
                        DateTime dtEndDate = DateTime.Parse(enddate);
                        string end = dtEndDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Consume_Date<'" + end + "'";
                        this.IfSearch = true;
                    }

                    // The label shows the raw query values HTML-encoded, and the word for
                    // "current" when no end date was given.
                    ltStatDateRange.Text = Server.HtmlEncode(begindate) + " ~ " + (string.IsNullOrEmpty(enddate) ? "当前" : Server.HtmlEncode(enddate));
                }

                // The record count is worked out only on the first load. PageCnt follows from it
                // and PageSize, and the hidden fields carry all of these with the page.
                RdCnt = M.GetConsumeDataListCnt(SqlCondition, memberID);
                PageCnt = this.GetPageCount(RdCnt, PageSize);
                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();
            }
        }

        /// <summary>
        /// Returns true with the rendered HTML of rpMain in result, or false with the exception
        /// message. The query uses the PageSize and SqlCondition properties rather than the
        /// pageSize and sqlCondition arguments.
        /// </summary>
        protected override bool LoadMainData(int currPage, int pageSize, String sqlCondition, out string result)
        {
            result = null;
            try
            {
                // On SQL Server 2000 the rows are sorted by RID cast to int, elsewhere by RID
                // directly, descending in both cases.
                string orderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                var consumes = M.GetConsumeDataList(currPage, PageSize, MemberID, SqlCondition, orderBy);

                // The RIDs of this page's master rows are collected so their item lines can be
                // fetched in one query instead of one query per row.
                List<string> memberDataIDs = new List<string>();
                if (consumes != null && consumes.Rows.Count > 0)
                {
                    foreach (DataRow row in consumes.Rows)
                    {
                        string rid = row["RID"].ToString();
                        memberDataIDs.Add(rid);
                    }
                }

                // When the page has no rows, no item query runs and dtbItemsAll keeps whatever
                // value it had, which is null on a fresh request.
                if (memberDataIDs.Count > 0)
                {
                    // For example, RIDs 15, 14 and 12 give "MasterID IN (15,14,12)". Page 1 with
                    // size int.MaxValue then returns every matching item ordered by RID.
                    string condition_items = "MasterID IN (" + string.Join(",", memberDataIDs.ToArray()) + ")";
                    var consumeItems = M.GetConsumeItemDataList(1, int.MaxValue, MemberID, condition_items, "RID ASC");
                    dtbItemsAll = consumeItems;
                }

                // Binding must come after dtbItemsAll is set, because ItemDataBound reads it for
                // each row.
                BindDataAndPager(currPage, consumes);
                // The repeater is rendered to a string so the HTML can be sent back as the result.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return true;
            }
            catch (Exception err)
            {
                result = err.Message;
                return false;
            }
        }

        /// <summary>
        /// Runs for every repeater item, but works only on data rows. It finds the nested rpItems
        /// and binds it to the items whose MasterID equals the row's RID. A row with no items
        /// leaves its nested repeater unbound.
        /// </summary>
        protected void rpMain_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                var rpItems = (Repeater)e.Item.FindControl("rpItems");

                var rdv = (DataRowView)e.Item.DataItem;
                string id = rdv["RID"].ToString();

                // DataTable.Select filters by the expression "MasterID=<RID>" and sorts by RID
                // ascending.
                var dranges = dtbItemsAll.Select("MasterID=" + id, "RID ASC");
                if (dranges != null && dranges.Length > 0)
                {
                    // CopyToDataTable throws on an empty row set, which is why the length is
                    // checked first.
                    var dtb = dranges.CopyToDataTable();
                    rpItems.DataSource = dtb;
                    rpItems.DataBind();
                }
            }
        } 

        /// <summary>
        /// Hands rpMain to the base page as the main list repeater.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
    }
}
