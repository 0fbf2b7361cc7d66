/*
 * Shows one member's account-book entries page by page. Page_Load requires memberid, then on first
 * load builds SqlCondition from the member id and an Operate_Date range. With no issearch
 * parameter the range starts six months back; otherwise begindate and enddate from the query
 * string are used. The total count goes into RdCnt, and later "PageTo" calls through Act fetch
 * rows with LoadMainData using the stored SqlCondition and OrderBy. The search button only
 * redirects with the new dates so the first-load path runs again.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.ClassLibrary;

namespace PRINENOR.BizComponents.Member.memberinfo
{
    /// <summary>
    /// 会员账簿
    /// </summary>
    public class member_accountbook_list : BasePage_EditList_Pager_NoFresh
    {
        #region 页面控件
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater myRepeater;
        protected HiddenField hfCurrPage;
        #endregion

        private Core.Business.Member member = new Core.Business.Member();
        /// <summary>
        /// memberID is read on every request, including postbacks and Act calls, because
        /// LoadMainData and btnSearch_Click both pass it on.
        /// </summary>
        private string memberID = null;

        #region 页事件
        private void Page_Load(object sender, EventArgs e)
        {
            //获取会员ID
            this.memberID = context.GetStringFromQueryString("memberid");
            // Response.End stops the page when memberid is missing or empty, so the code below can
            // assume memberID is set.
            if (string.IsNullOrEmpty(this.memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                //关键的初始化
                //保存当前页码
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // The member filter always comes first, so each date filter is appended with "
                // AND".
                SqlCondition = "MemberID='" + this.memberID.Replace("'", "''") + "'";
                OrderBy = "RID DESC";

                //“起始日期”的检索条件
                if (Request.QueryString["issearch"] == null)
                {//默认设置成最近半年
                    // The default begin date is today minus six months, formatted yyyy-MM-dd with
                    // the invariant culture so the string does not change with the server culture.
                    this.txtBeginDate.Text = DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Operate_Date>='" + this.txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    string beginDate = Request.QueryString["begindate"];
                    // An empty or invalid begindate leaves the range open at the start and clears
                    // the box.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        this.SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        this.IfSearch = true;
                    }
                    else
                    {
                        this.txtBeginDate.Text = "";
                    }

                    //“结束日期”的检索条件
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime dtEndDate = DateTime.Parse(endDate);
                        string nextDate = dtEndDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        // Comparing with < the day after enddate includes every time of day on the
                        // end date itself; a plain <= enddate would stop at midnight.
                        this.SqlCondition += " AND Operate_Date<'" + nextDate + "'";
                        this.txtEndDate.Text = endDate;
                        this.IfSearch = true;
                    }
                    else
                    {
                        this.txtEndDate.Text = "";
                    }

                    // daterule only restores the drop-down selection and adds nothing to
                    // SqlCondition.
                    string ddlSecondDateRuleValue = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(ddlSecondDateRuleValue))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value, and the empty catch
                            // absorbs the resulting exception.
                            this.ddlDateRule.Items.FindByValue(ddlSecondDateRuleValue).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                }

                //绑定"当前页面中所有记录总数"的值
                RdCnt = this.member.GetAccountBookDataListCnt(SqlCondition, this.memberID);
            }
        }

        #endregion

        #region 加载主要数据

        private bool LoadMainData(int currPage)
        {
            try
            {
                //排序条件
                string wOrderBy = this.OrderBy;
                // Page_Load sets OrderBy to "RID DESC"; only the two RID forms are rewritten for
                // SQL2000, and any other OrderBy passes through unchanged.
                if (wOrderBy == "RID ASC")
                {
                    wOrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (wOrderBy == "RID DESC")
                {
                    wOrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }

                DataTable dtbMain = this.member.GetAccountBookDataList(currPage, this.PageSize, this.memberID, this.SqlCondition, wOrderBy);
                BindDataAndPager(currPage, dtbMain);
                return true;
            }
            catch (Exception ex)
            {
                // The error text stays in result, and false keeps Act from replacing it with
                // markup.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion

        /// <summary>
        /// "PageTo" returns the rendered repeater for pageIndex; other actions parse customArg as
        /// "ids$level" and end the response when the id list is empty.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                //根据条件加载该页面的数据
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    //某个环节往客户端写过东西时，禁止往result中赋值
                    return;
                }

                //把所有数据列表控件返回，让客户端自行填充
                result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                return;
            }
            else
            {
                // A customArg without '$' makes index 1 out of range.
                string _level = customArg.Split(new char[] { '$' })[1];
                string _ridStr = customArg.Split(new char[] { '$' })[0];

                if (_ridStr.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] _aryRid = _ridStr.Split(new char[] { ',' });
                string _level_Code = string.Empty;
            }
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string ddlFirstDateRuleValue = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            // issearch=1 makes Page_Load use the given dates instead of the six-month default,
            // even when both dates are empty.
            string url = "memberid=" + memberID + "&begindate=" + beginDate + "&enddate=" + endDate +
                "&daterule=" + ddlFirstDateRuleValue + "&issearch=1";

            // pagesize is carried over only when the current query string has it.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + (Request.QueryString["pagesize"]);
            }

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }

        #region 某些数据属性所对应的代码

        //“绑定数据”的控件（一般是Repeater）
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }
        #endregion
    }
}
