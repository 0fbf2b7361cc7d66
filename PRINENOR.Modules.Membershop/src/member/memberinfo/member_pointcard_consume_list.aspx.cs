/*
 * Lists the charge records of one point card, paged and filtered by operation date. Page_Load
 * checks member_pointcardid from the query string on every request. On a first GET it builds the
 * SQL filter and sort, from query-string values or a one-month default, and counts the matching
 * rows. Act then serves page requests by loading one page through LoadMainData with that filter
 * and returning the rendered repeater. btnSearch_Click never filters directly: it redirects back
 * to this page with the form values in the query string, so every search passes through Page_Load
 * again.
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
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using PRINENOR.Modules.Membershop.Core.Business.Consume;

namespace PRINENOR.Modules.Membershop.member.memberinfo
{
    public partial class member_pointcard_consume_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Data access object for charge records, used by Page_Load for the row count and by
        /// LoadMainData for each page.
        /// </summary>
        ChargeMaster chargeBook = new ChargeMaster();
        private string memberID;

        #region 自定义视图状态(ViewState)属性
        #endregion

        #region 加载时执行

        protected void Page_Load(object sender, EventArgs e)
        {
            string member_pointcardid = context.GetStringFromQueryString("member_pointcardid");
            long pointCardID = 0;
            // The card ID must parse as a long; if it is missing or not numeric, the page writes
            // an error and ends the response, so nothing below runs.
            if (string.IsNullOrEmpty(member_pointcardid) || !long.TryParse(member_pointcardid, out pointCardID))
            {
                Response.Write("参数[member_pointcardid]的值无效！");
                Response.End();
            }

            // Filtering and counting run only on a first GET, which the search redirect always
            // produces; postbacks skip this block.
            if (!this.Page.IsPostBack)
            {
                //保存当前页码
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // The card filter is the base clause, and each date clause below is appended to it
                // with a leading AND.
                SqlCondition = "Member_PointCardID=" + pointCardID.ToString();
                OrderBy = "Charge_ID DESC";

                // Without issearch (a plain visit) the list defaults to the last month: the begin
                // box gets today minus one month in invariant yyyy-MM-dd, used as a >= bound with
                // no end bound.
                if (Request.QueryString["issearch"] == null)
                {
                    txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd",
                                                                                     CultureInfo.InvariantCulture);

                    SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    string beginDate = Request.QueryString["begindate"];
                    // A begin date is applied only when DataValidator.IsDateTime accepts it;
                    // otherwise no lower bound is added.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end bound is exclusive on the following day, so rows at any time on
                        // the end date are included: end day D becomes Operate_Date < D+1.
                        DateTime dt = DateTime.Parse(endDate);
                        string dayAfterEnd = dt.AddDays(1).ToString("yyyy-MM-dd",
                                                                   CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date<'" + dayAfterEnd + "'";
                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }

                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value, so this line throws;
                            // the catch swallows that, leaving the list with nothing selected
                            // after ClearSelection.
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                }

                // 获取符合条件的数据总数
                RdCnt = chargeBook.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// 绑定主表格数据
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderby = OrderBy;

                // On SQL Server 2000 the two Charge_ID orders are rewritten to sort on
                // cast(Charge_ID as int), so "Charge_ID DESC" becomes "cast(Charge_ID as int)
                // DESC"; any other OrderBy passes through unchanged.
                if (orderby == "Charge_ID ASC")
                {
                    orderby = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(Charge_ID as int) ASC" : "Charge_ID ASC";
                }
                else if (orderby == "Charge_ID DESC")
                {
                    orderby = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(Charge_ID as int) DESC" : "Charge_ID DESC";
                }

                // Fetches only page currPage, of PageSize rows, under the filter set in Page_Load.
                DataTable dtAllRecords = chargeBook.GetDataList(currPage, PageSize, SqlCondition, orderby);

                BindDataAndPager(currPage, dtAllRecords);

                return true;
            }
            catch (System.Exception ex)
            {
                // On failure the error text goes into result and false is returned, so Act skips
                // rendering and leaves this message as the result.
                result = ("绑定数据时发生异常：" + ex.Message);
                return false;
            }
        }
        #endregion

        #region 必须实现的抽象方法

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {

                // pageIndex must be an integer string; int.Parse throws otherwise.
                if (!LoadMainData(int.Parse(pageIndex)))
                    return;


                // The reply to a PageTo action is the repeater rendered as HTML.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
            }
            else
            {
                // customArg is split on '$' into ids and keys; without a '$', reading index 1
                // throws.
                string[] arrCustomArgs = customArg.Split('$');
                string keys = arrCustomArgs[1];
                string ids = arrCustomArgs[0];//可能是多条id，用逗号隔开
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] idss = ids.Split(',');
            }

        }

        /// <summary>
        /// Supplies rpMain for the abstract property; it is the same repeater that Act renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
        #endregion

        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string dateRule = ddlDateRule.SelectedValue;

            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            // Builds the query string that Page_Load reads. Only the card ID is URL-encoded; the
            // trimmed dates and the date rule go in as entered. issearch=1 sends Page_Load into
            // the explicit-filter branch.
            string qs = "member_pointcardid=" + Server.UrlEncode(context.GetStringFromQueryString("member_pointcardid")) + "&begindate=" + beginDate +
                                   "&enddate=" + endDate +
                                   "&daterule=" + dateRule +
                                   "&issearch=1";

            // An explicit pagesize in the current URL is carried over, so the page size survives
            // the search.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                qs += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Redirecting with endResponse true stops this request; the new GET then rebuilds the
            // filter in Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qs, true);
        }
    }
}
