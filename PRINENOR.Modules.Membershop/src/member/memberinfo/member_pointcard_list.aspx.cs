/*
 * Lists one member's point cards in Normal status with paging and a total amount, filtered by the
 * date each card was got and optionally by card name. On the first GET, Page_Load builds
 * SqlCondition. With no issearch parameter it applies a default window covering the last month.
 * Otherwise it reads keywords, search field, search type and a begin and end date from the query
 * string and puts them back into the controls. It then stores the row count in RdCnt and the sum
 * from GetTotalCharges in ViewState. btnSearch_Click only redirects with issearch=1, and Act with
 * "PageTo" loads one page with the stored condition.
 */
using System;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;

namespace PRINENOR.Modules.Membershop.member.memberinfo
{
    /// <summary>
    /// 会员点卡列表
    /// </summary>
    public partial class member_pointcard_list : BasePage_EditList_Pager_NoFresh
    {
        private PRINENOR.Modules.Membershop.Core.Business.MemberPointCard memberPointCard = new PRINENOR.Modules.Membershop.Core.Business.MemberPointCard();
        private string memberID;
        /// <summary>
        /// 页面加载
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            this.memberID = context.GetStringFromQueryString("memberid");

            // Response.End stops the request, so no query is built without a member ID.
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
                // Besides matching the member, a card must have a Status equal to the numeric
                // value of MemberPointCardStatus.Normal to be counted and listed.
                SqlCondition = "MemberID='" + memberID.Replace("'", "''") + "'" + " AND Status='" + ((int)PRINENOR.Modules.Membershop.Core.Enums.MemberPointCardStatus.Normal).ToString("d") + "'";
                OrderBy = "RID DESC";//指定数据排序

                // A missing issearch means a plain visit rather than a button search, so a
                // one-month window on Got_Date is applied and shown in the begin-date box.
                if (Request.QueryString["issearch"] == null)
                {
                    txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Got_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    //关键词搜索
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // Both keywords and a search field are needed; if either is missing, no
                    // keyword condition is added.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";
                        txtKeyWords.Text = keywords;
                        string keywordsInSql = keywords.Replace("'", "''");
                        string searchFieldInDb = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Only field "1", the card name, is mapped; any other value throws and
                            // the page load fails.
                            if (searchField == "1")
                            {
                                searchFieldInDb = "PointCard_Name";
                            }
                            else
                            {
                                throw new System.Exception("未知的searchField:" + searchField);
                            }
                        }
                        SqlCondition += " " + searchFieldInDb;

                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // Type "1" gives a LIKE match and "2" an exact match; with no type, LIKE
                        // is used. For the keyword gold on field 1, the condition grows by " AND
                        // PointCard_Name LIKE '%gold%'".
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")//模糊搜索
                            {
                                SqlCondition += " LIKE '%" + keywordsInSql + "%'";
                            }
                            else if (searchType == "2")//精确搜索
                            {
                                SqlCondition += " ='" + keywordsInSql + "'";
                            }
                        }
                        else//默认模糊搜索
                        {
                            SqlCondition += " LIKE '%" + keywordsInSql + "%'";
                        }

                        // FindByValue returns null for an unknown value, and the resulting
                        // exception is swallowed, so the dropdown simply keeps no selection.
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }
                        IfSearch = true;
                    }

                    //开始时间搜索条件
                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is added only when DataValidator accepts it as a date time;
                    // an invalid value is dropped without a message.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Got_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }

                    //结束时间搜索条件
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // One day is added and a strict less-than is used so that records at any
                        // time on the end day are included; the yyyy-MM-dd format drops any time
                        // part in the input.
                        DateTime dt = DateTime.Parse(endDate);
                        string tempEndDate = dt.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Got_Date<'" + tempEndDate + "'";

                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }

                    //日期限制条件
                    string daterule = context.GetStringFromQueryString("daterule");
                    // The date rule only restores the dropdown selection; it adds nothing to
                    // SqlCondition here.
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                    }
                }

                //记录总数
                RdCnt = memberPointCard.GetDataListCnt(SqlCondition);

                decimal totalCharges = 0.00M;
                // The sum uses the same condition as the list with no page arguments, so it covers
                // all filtered rows, not just the page shown.
                memberPointCard.GetTotalCharges(SqlCondition, out totalCharges);
                TotalCharges = totalCharges;
            }
        }

        /// <summary>
        /// 总共消费多少元
        /// </summary>
        protected decimal TotalCharges
        {
            // ViewState keeps the total across postbacks; before it is set,
            // Convert.ToDecimal(null) gives 0.
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }

        /// <summary>
        /// 加载表格数据
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = OrderBy;
                //分页提升性能
                if (orderBy == "RID ASC")
                {
                    orderBy = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000) ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (orderBy == "RID DESC")
                {
                    orderBy = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000) ? "cast(RID as int) DESC" : "RID DESC";
                }

                DataTable dtMain = memberPointCard.GetDataList(currPage, PageSize, SqlCondition, orderBy);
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
                // the error text instead of the rendered repeater.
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
            string cardType = Request.QueryString["cardtype"];
            // Text equal to the box's tooltip placeholder counts as no keywords.
            string keywords = (txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim());
            string searchField = ddlSearchField.SelectedValue;
            string searchType = "1";//搜索方式，1.模糊搜索2.精确搜索
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            // Only the keywords are URL-encoded, and cardtype is copied from the current request.
            // issearch=1 makes Page_Load use these values instead of the default one-month window,
            // even when all of them are empty.
            string url = "memberid=" + this.memberID 
                + "&cardtype=" + cardType
                + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&seachtype=" + searchType
                + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";//issearch为了区分是默认搜索还是点按钮搜索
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
        /// <summary>
        /// 格式化有效期
        /// </summary>
        protected string FormatExpireDate(string expireDate,string pointCardType)
        {
            // A FreeConsume card shows the never-expires text in place of its date; the type
            // arrives as a string and is compared with the enum's numeric string.
            if (pointCardType == ((int)PRINENOR.Modules.Membershop.Core.Enums.PointCard.PointCardType.FreeConsume).ToString("d"))
            {
                return "永不过期";
            }
            return expireDate;
        }
    }//cls_end
}
