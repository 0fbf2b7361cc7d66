/*
 * Shows one point card's charge records as a paged list, narrowed by date. On the first GET,
 * Page_Load turns query-string filters into the shared SqlCondition text and stores the total row
 * count in RdCnt. Later "PageTo" calls to Act use that same condition in LoadMainData to fetch one
 * page and render the repeater's markup into result. The search button sends no data on postback;
 * it redirects with the filters in the query string, and the next first load rebuilds the
 * condition from them.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business.Consume;

namespace PRINENOR.Modules.MyCenter.account
{
    public partial class member_pointcard_consume_items : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// 获取主数据的列表控件。
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return this.rpMain; }
        }

        /// <summary>
        /// Both the row count in Page_Load and the page rows in LoadMainData come from this object,
        /// so they stay consistent only while both use the same SqlCondition.
        /// </summary>
        ChargeMaster chargeBook = new ChargeMaster();

        private string memberID;

        private void Page_Load(object sender, EventArgs e)
        {
            string member_pointCardID = context.GetStringFromQueryString("member_pointcardid");
            long pointCardIDValue;
            // Response.End stops the request here, so the id is added to the condition only after
            // it has parsed as a long.
            if (string.IsNullOrEmpty(member_pointCardID) || !long.TryParse(member_pointCardID, out pointCardIDValue))
            {
                Response.Write("参数[member_pointcardid]的值无效！");
                Response.End();
            }
            if (!Page.IsPostBack)
            {
                this.SaveCurrentPageIndex(hfCurrPage);
                this.IfSearch = false;
                this.SqlCondition = "Member_PointCardID=" + member_pointCardID;
                // Without "issearch" this is a fresh visit, so the filter starts a month before
                // today, written as invariant yyyy-MM-dd text.
                if (Request.QueryString["issearch"] == null)//进入页面时默认显示最近一个月的数据 
                {
                    txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        SqlCondition += " AND Operate_Date>='" + begindate + "'";
                        this.txtBeginDate.Text = begindate;
                        IfSearch = true;
                    }
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        // The upper bound is the start of the next day and is exclusive, so
                        // records at any time on the chosen end date are still included.
                        DateTime tempEnd = DateTime.Parse(enddate);
                        string endDateNextDay = tempEnd.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date<'" + endDateNextDay + "'";
                        this.txtEndDate.Text = enddate;
                        IfSearch = true;
                    }

                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                        try
                        {
                            ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value, so setting Selected
                            // throws, and the empty catch leaves the list with nothing selected.
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                }

                #region 加载数据 

                // The total is counted once on the first load; later paging calls depend on this
                // count and do not recount.
                this.RdCnt = chargeBook.GetDataListCnt(this.SqlCondition);
                #endregion

                if (!searchBar.Visible)//不设置搜索条件，则不查询首页
                {
                    // "1=2" makes every later page query return no rows, which matches the count
                    // of zero set next.
                    SqlCondition += " AND 1=2";
                    RdCnt = 0;
                }
            }
        }

        /// <summary>
        /// 装载数据。
        /// 使用通过repeater的数据源进行绑定的方式，实现列表。
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL2000 the id is cast to int so the rows sort by number rather than by text.
                string orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(Charge_ID as int) DESC" : "Charge_ID DESC";
                DataTable dtbMain = chargeBook.GetDataList(currPage, PageSize, this.SqlCondition, orderBy);
                this.BindDataAndPager(currPage, dtbMain);
                return true;
            }
            catch (Exception ex)
            {
                // The message goes back to the caller through result, and returning false makes
                // Act stop before rendering.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            switch (actName)
            {
                case "PageTo":
                    // int.Parse throws when pageIndex is not a number.
                    int currPage = int.Parse(pageIndex);
                    if (!LoadMainData(currPage))
                        return;
                    PRINENOR.Utils.Control ctlTool = new PRINENOR.Utils.Control();
                    result = ctlTool.RenderControl(this.rpMain);
                    break;
                default:
                    // customArg is read as "ids$itemID", and args[1] throws when there is no '$'.
                    string[] args = customArg.Split(new char[] { '$' });
                    string itemID = args[1];
                    string ids = args[0];
                    if (ids.Length == 0)
                    {
                        Response.Write("ERROR|参数[ids]的长度为0!");
                        Response.End();
                    }
                    string[] idsArray = ids.Split(',');
                    string rtn = string.Empty;

                    break;
            }
        }
        #region 查询

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string daterule = ddlDateRule.SelectedValue;
            string begindate = this.txtBeginDate.Text.Trim();
            string enddate = this.txtEndDate.Text.Trim();
            string searchQuery = "begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                searchQuery += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Passing true ends the response here, and pagesize is carried over so the chosen page
            // size survives the search.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + searchQuery, true);
        }
        #endregion
    }
}
