/*
 * Lists one member's points ledger with paging, filtered by Operate_Date. On the first GET,
 * Page_Load checks memberid and builds a SQL condition from the query string, defaulting to the
 * last six months. It then counts the matching rows. Page requests come through Act, which loads
 * one page via LoadMainData and returns the rendered repeater. The search button redirects back
 * with the dates in the query string, so each search is a fresh first request.
 */
using System;

using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;

using PRINENOR.BizComponents.Member.ClassLibrary;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Enums;

namespace PRINENOR.BizComponents.Member.memberinfo
{
    /// <summary>
    /// 会员积分流水账
    /// </summary>
    public partial class member_pointbook_list : BasePage_EditList_Pager_NoFresh
    {
        PRINENOR.BizComponents.Member.Core.Business.Member member = new PRINENOR.BizComponents.Member.Core.Business.Member();
        private string memberID;

        private void Page_Load(object sender, System.EventArgs e)
        {
            this.memberID = base.context.GetStringFromQueryString("memberid");
            // Every query is scoped to this member, so a missing id stops the page with a message.
            if (string.IsNullOrEmpty(this.memberID))
            {
                this.Response.Write("参数[memberid]的值无效！");
                this.Response.End();
            }

            // Condition and count are built only on a first GET; a search redirects here with new
            // query values.
            if (!Page.IsPostBack)
            {
                //将当前页码保存到Hidden控件
                this.SaveCurrentPageIndex(this.hfCurrPage);

                this.IfSearch = false;
                // Base condition for every query. Single quotes in the id are doubled to keep it
                // inside the SQL literal.
                this.SqlCondition = "MemberID='" + this.memberID.Replace("'", "''") + "'";
                this.OrderBy = "RID DESC";

                //没有查询时,默认查询近6个月数据
                if (this.Request.QueryString["issearch"] == null)
                {
                    // Without issearch, the lower bound on Operate_Date is today minus six months,
                    // written as yyyy-MM-dd and shown in the begin box.
                    this.txtBeginDate.Text = System.DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Operate_Date>='" + this.txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    //操作开始日期、结束日期
                    string isBeginDate = this.Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(isBeginDate) && DataValidator.IsDateTime(isBeginDate))
                    {
                        DateTime beginDate = DateTime.Parse(isBeginDate);
                        string condition_begindate = beginDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Operate_Date>='" + condition_begindate + "'";
                        this.txtBeginDate.Text = isBeginDate;
                        this.IfSearch = true;
                    }
                    else
                    {
                        // A missing or invalid begin date clears the box, so no default date is
                        // shown while the condition has no lower bound.
                        this.txtBeginDate.Text = "";
                    }
                    string isEndDate = this.Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(isEndDate) && DataValidator.IsDateTime(isEndDate))
                    {
                        DateTime endDate = DateTime.Parse(isEndDate);
                        // The end bound is exclusive on the next day. An end day D gives
                        // Operate_Date < D+1 at midnight, so all of day D is included.
                        string condition_enddate = endDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Operate_Date<'" + condition_enddate + "'";

                        this.txtEndDate.Text = isEndDate;
                        this.IfSearch = true;
                    }
                    else
                    {
                        this.txtEndDate.Text = "";
                    }

                    //日期范围显示规则
                    string dateRule = base.context.GetStringFromQueryString("daterule");
                    // Only restores the date-rule selection for display; an unknown value leaves
                    // nothing selected.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        { }
                    }
                }
                // The count covers all rows matching the condition; the rows themselves are loaded
                // a page at a time in LoadMainData.
                this.RdCnt = this.member.GetPointBookDataListCnt(this.SqlCondition, this.memberID);
            }
        }

        /// <summary>
        /// Loads and binds the rows of page currPage under the stored condition. On an exception it
        /// puts the message in result and returns false, so the caller skips rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string _orderby = this.OrderBy;
                // On SQL Server 2000, RID is cast to int for sorting; other versions and any other
                // OrderBy text are passed through unchanged.
                if (this.OrderBy == "RID ASC")
                {
                    _orderby = (DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (this.OrderBy == "RID DESC")
                {
                    _orderby = (DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(RID as int) DESC" : "RID DESC";
                }

                DataTable dt = this.member.GetPointBookDataList(currPage, this.PageSize, this.memberID, this.SqlCondition, _orderby);
                this.BindDataAndPager(currPage, dt);
            
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo loads the requested page and returns the repeater's rendered markup in
            // result.
            if (actName == "PageTo")
            {
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                this.result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                return;
            }

            //customArg格式：ids$orderby
            string orderBy = customArg.Split(new char[] { '$' })[1];
            string ids = customArg.Split(new char[] { '$' })[0];

            if (ids.Length == 0)
            {
                this.Response.Write("ERROR|参数[ids]的长度为0!");
                this.Response.End();
            }

            string[] idNames = ids.Split(',');
        }

        /// <summary>
        /// Puts the dates and date rule in the query string with issearch=1 and redirects here, so
        /// Page_Load rebuilds the condition from them. pagesize is kept only when the current URL
        /// has one.
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            //日期范围显示规则
            string dateRule = this.ddlDateRule.SelectedValue;
            //开始日期
            string begindate = this.txtBeginDate.Text.Trim();
            //结束日期
            string enddate = this.txtEndDate.Text.Trim();
            //加载数据
            string url = "memberid=" + this.memberID + "&begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + dateRule + "&issearch=1";
            if (!string.IsNullOrEmpty(this.Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + this.Request.QueryString["pagesize"];
            }
            this.Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + url, true);
        }

        /// <summary>
        /// Gives the base page the repeater that holds the bound rows.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return this.myRepeater;
            }
        }
    }
}
