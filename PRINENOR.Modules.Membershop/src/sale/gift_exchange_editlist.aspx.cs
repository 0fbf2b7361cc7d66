/*
 * Lists gift exchange detail records for the current shop with paging, and lets a single selected
 * exchange be cancelled with a reason. On the first request, Page_Load builds SqlCondition, which
 * is always limited to the current shop. It defaults to the last month when no search was made, or
 * adds keyword and date filters from the query string, and counts the matching rows into RdCnt.
 * btnSearch_Click does not filter in place; it redirects with the filters in the query string so
 * that Page_Load rebuilds the condition. Act then serves page requests through LoadMainData and
 * the CX cancellation through GiftExchange.CXBill.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Globalization;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Sale;

using PRINENOR.Utils;


namespace PRINENOR.Modules.Membershop.sale
{
    /// <summary>
    /// 礼品兑换明细
    /// </summary>
    public partial class gift_exchange_editlist : BasePage_EditList_Pager_NoFresh
    {
        #region ----查询变量----
        /// <summary>
        /// Shared by Page_Load for counting, LoadMainData for page data, and Act for cancellation.
        /// </summary>
        GiftExchange giftExchange = new GiftExchange();


        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;

                // Every condition starts from the current shop and later filters are only ANDed
                // on, so other shops' records never appear.
                SqlCondition = "Shop_Code='" + ShopCode + "'";
                // Newest records come first by default; LoadMainData adds a cast to this order
                // under the SQL2000 setting.
                OrderBy = "RID DESC";


                if (Request.QueryString["issearch"] == null)
                {
                    // A plain visit fills the begin-date box with today minus one month as
                    // yyyy-MM-dd, and uses the same text in the condition, so the box and the
                    // filter agree.
                    txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";

                    IfSearch = true;
                }
                else
                {
                    //搜索
                    var keywords = Request.QueryString["keywords"];
                    // The keyword filter needs both keywords and searchfield. The searchfield
                    // value only chooses a column name from the fixed set below.
                    var searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";

                        txtKeyWords.Text = keywords;

                        #region 关键字搜索类型
                        // searchfield values 1 to 6 map to Item_Code, Item_Name, [Name], CardNo,
                        // Operator_Name and BizNo. Any other value throws, and nothing in
                        // Page_Load catches it.
                        var fieldName = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            if (searchField == "1")
                            {
                                fieldName = "Item_Code";
                            }
                            else if (searchField == "2")
                            {
                                fieldName = "Item_Name";
                            }
                            else if (searchField == "3")
                            {
                                fieldName = "[Name]";
                            }
                            else if (searchField == "4")
                            {
                                fieldName = "CardNo";
                            }
                            else if (searchField == "5")
                            {
                                fieldName = "Operator_Name";
                            }
                            else if (searchField == "6")
                            {
                                fieldName = "BizNo";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }
                        SqlCondition += " " + fieldName;
                        // searchtype 1 gives a substring LIKE and 2 an exact match; when
                        // searchtype is absent, LIKE is used.
                        var searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                            {
                                // The keyword goes through EscapeSqlLiteral. For example, O'Neil
                                // on Item_Name gives " AND Item_Name LIKE '%O''Neil%'".
                                SqlCondition += " LIKE '%" + EscapeSqlLiteral(keywords) + "%'";
                            }
                            else if (searchType == "2")
                            {
                                SqlCondition += " ='" + EscapeSqlLiteral(keywords) + "'";
                            }
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + EscapeSqlLiteral(keywords) + "%'";
                        }
                        #endregion

                        // The empty catch leaves the dropdown with nothing selected when
                        // FindByValue finds no matching item.
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        IfSearch = true;
                    }


                    var beginDate = Request.QueryString["begindate"];
                    // A date is used only after DataValidator.IsDateTime accepts it, and it is
                    // then inserted as the text received.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;

                        IfSearch = true;
                    }

                    var endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        var dtEnd = DateTime.Parse(endDate);
                        // The end date is inclusive: one day is added and compared with '<'. For
                        // example, end date D becomes Operate_Date < D plus one day, which keeps
                        // records at any time on D itself.
                        var endDateNow = dtEnd.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date<'" + endDateNow + "'";
                        txtEndDate.Text = endDate;

                        IfSearch = true;
                    }


                    // daterule only restores the dropdown selection; it adds nothing to the
                    // condition.
                    var dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                }


                // The row count is taken once, using the final condition.
                RdCnt = giftExchange.GetExchangeDetailDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// Adds the SQL2000 int cast to the two known RID orders and passes any other OrderBy
        /// unchanged, then binds one page. On an exception it writes the message to result and
        /// returns false.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            #region 排序
            var tempOrderBy = OrderBy;
            if (tempOrderBy == "RID ASC")
            {
                tempOrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
            }
            else if (tempOrderBy == "RID DESC")
            {
                tempOrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
            }
            #endregion

            try
            {
                var ds = giftExchange.GetExchangeDetailDataList(currPage, PageSize, SqlCondition, tempOrderBy);

                BindDataAndPager(currPage, ds);

                return true;
            }
            catch (Exception e)
            {
                result = "绑定数据时发生异常：" + e.Message;
                return false;
            }
        }

        /// <summary>
        /// PageTo renders the repeater into result. Other actions read customArg as "ids$arg"; for
        /// CX, arg is the cancellation reason.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                var isSuccess = LoadMainData(int.Parse(pageIndex));
                if (!isSuccess)
                {
                    return;
                }

                result = new Utils.Control().RenderControl(rpMain);
                return;
            }


            // Both parts come from splitting on '$', so customArg must contain one, or index [1]
            // throws.
            var actArg = customArg.Split('$')[1]; //参数
            var argument = customArg.Split('$')[0]; //选择项


            //如果没有选择项
            if (argument.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            var ids = argument.Split(',');

            switch (actName)
            {
                case "CX":
                    {
                        #region 撤单
                        // Cancellation handles one record at a time. A selection such as '4,9'
                        // gets an error result and nothing is cancelled.
                        if (ids.Length > 1)
                        {
                            result = CreateServerActResult("每次只能选中一项进行处理！", false);
                            return;
                        }

                        try
                        {
                            // The reason the user typed is stored as the remark behind a fixed
                            // prefix.
                            var remark = "撤单原因：" + actArg;
                            // The current employee is passed both as the operator and as the
                            // auditor.
                            var auditorCode = EmployeeID;
                            var auditorName = EmployeeName;

                            var clientPriority = "1";
                            var trueCXBizNo = string.Empty;
                            var errorInfo = string.Empty;
                            // argument must be a single integer id. A non-numeric value throws in
                            // int.Parse and is reported through the catch as a failed
                            // cancellation. On success, the business number that CXBill returns in
                            // trueCXBizNo is passed to the client in the result.
                            var isSuccess = giftExchange.CXBill(int.Parse(argument), EmployeeID, EmployeeName,
                                auditorCode, auditorName, ShopCode, remark, clientPriority, SystemConfig, out trueCXBizNo, out errorInfo);

                            if (!isSuccess)
                            {
                                result = CreateServerActResult("撤单失败：" + errorInfo, false);
                                return;
                            }
                            else
                            {
                                result = CreateServerActResult("撤单成功！", true, trueCXBizNo);
                                return;
                            }
                        }
                        catch (Exception e)
                        {
                            result = CreateServerActResult("撤单失败：" + e.Message, false);
                            return;
                        }
                        #endregion
                    }

                // Any other action name leaves result unchanged.
                default:
                    break;
            }
        }


        /// <summary>
        /// 查询
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            var keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            var searchField = ddlSearchField.SelectedValue;
            var searchType = "1";
            var dateRule = ddlDateRule.SelectedValue;
            var beginDate = txtBeginDate.Text.Trim();
            var endDate = txtEndDate.Text.Trim();
            // The filters go into the query string with issearch=1 so that Page_Load takes its
            // search branch; only the keyword is URL-encoded.
            var qs = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&seachtype=" + searchType + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";

            // The current pagesize parameter is carried forward so the chosen page size survives
            // the search.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                qs += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Passing true ends the current response, so nothing after the redirect runs.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qs, true);
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' SQL literal. A null value
        /// would throw, and the callers here pass only keywords already checked as non-empty.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value.Replace("'", "''");
        }

        #endregion ----查询变量----


        #region -----基类抽像虚拟成员-----

        /// <summary>
        /// Exposes rpMain to the base page through this override.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
        #endregion
    }
}
