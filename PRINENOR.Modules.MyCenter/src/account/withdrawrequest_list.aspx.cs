/*
 * Lists the signed-in member's withdrawal requests a page at a time. The first load builds
 * base.SqlCondition from the member ID and, from the query string, a request-date range and
 * status; without issearch it defaults to the last six months. It then stores the matching row
 * count in RdCnt. Later page changes come through Act with "PageTo", which loads that page using
 * the stored condition and order and returns the repeater's rendered HTML. The search button
 * redirects with the filters in the query string, so the next first load applies them.
 */
using System;
using System.Data;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Withdraw;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core;
namespace PRINENOR.Modules.MyCenter.account
{
    public class withdrawrequest_list : PRINENOR.Modules.MyCenter.WebBase.BasePage_EditList_Pager_NoFresh
    {
        WithdrawRequest request = new WithdrawRequest();

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                // IfSearch starts false and each filter that is actually applied sets it to true.
                base.IfSearch = false;
                //搜索条件
                base.SqlCondition = "MemberID='" + MemberID + "'";

                //排序规则
                base.OrderBy = "RID DESC";


                // Without issearch the list covers the last six months; the invariant-culture
                // "yyyy-MM-dd" text gives a date literal that does not depend on the server
                // culture.
                if (Request.QueryString["issearch"] == null)
                {
                    txtBeginDate.Text = DateTime.Today.AddMonths(-6).ToString("yyyy-MM-dd",System.Globalization.CultureInfo.InvariantCulture);
                    base.SqlCondition += " AND Request_Date>='" + txtBeginDate.Text + "'";
                    base.IfSearch = true;
                }
                else
                {
                    // 申请日期范围
                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        // Doubling single quotes keeps a quote in the value from ending the SQL
                        // string literal early.
                        base.SqlCondition += " AND Request_Date>='" + begindate.Replace("'", "''") + "'";
                        txtBeginDate.Text = begindate;
                        base.IfSearch = true;
                    }
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime my_enddate = DateTime.Parse(enddate);
                        // The end date is made inclusive by moving one day ahead and using a
                        // strict less-than, e.g. an end date of day D becomes Request_Date <
                        // midnight of D+1, which keeps every time on day D.
                        string q_enddate = my_enddate.AddDays(1).ToString("yyyy-MM-dd",System.Globalization.CultureInfo.InvariantCulture);
                        base.SqlCondition += " AND Request_Date<'" + q_enddate + "'";
                        txtEndDate.Text = enddate;
                        base.IfSearch = true;
                    }

                    //日期规则
                    string daterule = base.context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value, and the empty catch
                            // swallows the resulting exception, so an unknown daterule leaves
                            // nothing selected after ClearSelection.
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch
                        {
                        }
                    }


                    //处理状态
                    string status = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["status"]);
                    if (!string.IsNullOrEmpty(status))
                    {
                        // The status value is filtered by FiltrateSqlInjectionCharacters and then
                        // has its quotes doubled before being placed in the literal.
                        base.SqlCondition += " AND Status='" + status.Replace("'", "''") + "'";
                        base.IfSearch = true;
                    }

                }



                //统计分页数
                base.RdCnt = request.GetDataListCnt(base.SqlCondition);
            }

        }

        /// <summary>
        /// Returns false with base.result holding the error text, so Act can stop without
        /// rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string OrderBy = base.OrderBy;

                if (OrderBy == "RID ASC")
                {
                    // On SQL2000 the RID sort is done on cast(RID as int); other database versions
                    // sort on RID directly.
                    OrderBy = DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (OrderBy == "RID DESC")
                {
                    OrderBy = DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }

                DataTable dtbMainData = request.GetDataList(currPage, base.PageSize, base.SqlCondition, OrderBy);
                // BindDataAndPager binds the page's rows and pager for the given page number.
                base.BindDataAndPager(currPage, dtbMainData);
                return true;
            }
            catch (Exception ex)
            {
                base.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            switch (actName)
            {
                case "PageTo":
                    // int.Parse throws on a non-numeric pageIndex; on a load failure base.result
                    // already holds the error and nothing is rendered.
                    if (!LoadMainData(int.Parse(pageIndex)))
                    {
                        return;
                    }
                    // The repeater is rendered to an HTML string and handed back through
                    // base.result rather than as a full page.
                    base.result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                    break;
                //删除数据
                default:
                    // customArg is split on '$' with the ID list before it and a single ID after
                    // it; a value with no '$' makes index [1] throw.
                    string ID = customArg.Split(new char[] { '$' })[1];
                    string ids = customArg.Split(new char[] { '$' })[0];
                    if (ids.Length == 0)
                    {
                        Response.Write("ERROR|参数[ids]的长度为0!");
                        Response.End();
                    }
                    string[] idsarray = ids.Split(',');
                    break;
            }
        }



        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            // Gives the base pager class the repeater it binds and renders.
            get { return rpMain; }
        }
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();

            // issearch=1 sends the next load into the explicit-filter branch; only the dates and
            // an existing pagesize are carried over.
            string url = "begindate=" + begindate + "&enddate=" + enddate + "&issearch=1";

            string pagesize = Request.QueryString["pagesize"];
            if (!string.IsNullOrEmpty(pagesize))
            {
                url += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Passing true ends the current response, so nothing after the redirect runs.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }

    }
}
