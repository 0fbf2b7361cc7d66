/*
 * Lists the charge records of one member point card within a date range and pages them through the
 * base class's Act callback. Page_Load requires member_pointcardid on every request. On the first
 * request it builds SqlCondition from that id plus a default one-month start date or the
 * query-string filters, then stores the row count. Searching redirects back here with issearch=1,
 * so the filters are rebuilt on the next first load. LoadMainData reuses SqlCondition and lists
 * the highest Charge_ID first.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using PRINENOR.FX.Core.Config;
using PRINENOR.FX.Log;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.member.memberinfo
{
    public partial class member_pointcard_consume_items : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Business object behind the row count and each page of rows.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.Business.Consume.ChargeMaster chargeBook = new PRINENOR.Modules.ObneVel.Core.Business.Consume.ChargeMaster();
        private string memberID;

        private void Page_Load(object sender, System.EventArgs e)
        {
            string _memberid = context.GetStringFromQueryString("member_pointcardid");
            // A missing or empty member_pointcardid writes an error message and ends the response.
            if (string.IsNullOrEmpty(_memberid))
            {
                Response.Write("参数[member_pointcardid]的值无效！");
                Response.End();
            }
            // Kept as the raw string so btnSearch_Click can put it back into the redirect URL,
            // postbacks included.
            this.memberID = _memberid;

            if (!this.Page.IsPostBack)
            {
                this.SaveCurrentPageIndex(hfCurrPage);

                //是否检索
                this.IfSearch = false;
                //查询条件
                long pointCardID;
                // The id is parsed as a long and inserted without quotes. A value that does not
                // parse leaves pointCardID at 0, so abc yields Member_PointCardID=0.
                long.TryParse(_memberid, out pointCardID);
                this.SqlCondition = "Member_PointCardID=" + pointCardID;
                //判断是否带有检索信息
                if (Request.QueryString["issearch"] == null)
                {
                    // Without issearch, the start date defaults to one month back, formatted
                    // yyyy-MM-dd with the invariant culture.
                    txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    //是否检索
                    this.IfSearch = true;
                }
                else
                {
                    // Each filter applies only if present and accepted by
                    // DataValidator.IsDateTime. A rejected value is dropped silently and does not
                    // set IfSearch.
                    string _begin_date = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(_begin_date) && DataValidator.IsDateTime(_begin_date))
                    {
                        this.SqlCondition += " AND Operate_Date>='" + _begin_date + "'";
                        txtBeginDate.Text = _begin_date;
                        //是否检索
                        this.IfSearch = true;
                    }
                    string _end_date = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(_end_date) && DataValidator.IsDateTime(_end_date))
                    {
                        // The end bound is the start of the next day, exclusive, so the whole
                        // chosen day is kept. An end date on the 15th adds Operate_Date<'...-16'.
                        DateTime end_date = DateTime.Parse(_end_date);
                        string end_date_string = end_date.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Operate_Date<'" + end_date_string + "'";
                        txtEndDate.Text = _end_date;
                        //是否检索
                        this.IfSearch = true;
                    }
                    // daterule only restores the dropdown. An unknown value makes FindByValue
                    // return null, and the resulting exception is caught.
                    string _date_rule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(_date_rule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(_date_rule).Selected = true;
                        }
                        catch { }
                    }
                }

                // Only the row count is computed here; this page keeps no total.
                this.RdCnt = this.chargeBook.GetDataListCnt(this.SqlCondition);
            }
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            // Pages rows under SqlCondition with the highest Charge_ID first, cast to int on
            // SQL2000 so 10 sorts above 9. On an exception the message goes into result and false
            // is returned.
            try
            {
                //orderBy
                string _order_by = (DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(Charge_ID as int) DESC" : "Charge_ID DESC";
                //------------------------
                DataTable _dt = chargeBook.GetDataList(currPage, this.PageSize, this.SqlCondition, _order_by);
                //绑定数据
                this.BindDataAndPager(currPage, _dt);

                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// PageTo loads the requested page and returns the rendered repeater in result.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                //换页
                if (!this.LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                this.result = new Utils.Control().RenderControl(myRepeater);
                return;
            }

            // Other actions only check customArg. The part before '$' must be non-empty, otherwise
            // an ERROR| line is written and the response ends. An argument without '$' throws at
            // this index.
            string churgeID = customArg.Split('$')[1];
            string idsString = customArg.Split('$')[0];
            if (idsString.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] arrIds = idsString.Split(',');
        }

        /// <summary>
        /// Redirects to this page with the filters in the query string, so Page_Load's issearch
        /// branch applies them on the next request.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string dateRule = this.ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();
            string queryString = "member_pointcardid=" + memberID + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";

            //记住每页显示限制数，以便下次访问时可以自动加载
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                // Carries the current pagesize over so it survives the redirect.
                queryString = queryString + "&pagesize=" + Request.QueryString["pagesize"];
            }

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }
        /// <summary>
        /// Exposes myRepeater to the base class; Act renders it after paging.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }
    }
}
