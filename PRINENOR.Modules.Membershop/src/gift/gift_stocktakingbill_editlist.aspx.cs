/*
 * Shows a paged list of the current shop's stocktaking bills, with filters and per-bill actions.
 * On the first request, Page_Load turns query-string filters into a SQL WHERE fragment in
 * SqlCondition, restores the filter controls and counts the matching rows into RdCnt. Paging
 * callbacks in Act then load one page at a time with that fragment. Searching works by redirect:
 * btnSearch_Click, which both status dropdowns also call, writes the controls into a query string,
 * so Page_Load rebuilds the filter from the URL. Act also cancels a bill or sends it back one
 * step, one bill per call.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Gift;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_stocktakingbill_editlist : BasePage_EditList_Pager_NoFresh
    {
        Stocktaking stocktaking = new Stocktaking();

        protected override Repeater RpMainData
        {
            get
            {
                return this.rpMain;
            }
        }



        private void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // The dropdowns are filled before the query values are applied, because selecting
                // an item by value needs the items to exist.
                this.LoadStocktakingStatus();
                this.LoadStocktakingResult();


                this.SaveCurrentPageIndex(this.hfCurrPage);
                this.IfSearch = false;
                // Every list is limited to the current shop, and each filter below is appended
                // with AND.
                this.SqlCondition = "Shop_Code='" + this.ShopCode + "'";
                this.OrderBy = "RID DESC";

                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchfield"]);
                // The keyword filter applies only when both a keyword and a field are given. Field
                // "1" searches Bill_No, "2" searches Operator_Name, and any other value throws.
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {
                    this.SqlCondition += " AND";
                    this.txtKeyWords.Text = keywords;
                    string s_SearchField = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        if (searchField == "1")
                        {
                            s_SearchField = "Bill_No";
                        }
                        else if (searchField == "2")
                        {
                            s_SearchField = "Operator_Name";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + s_SearchField);
                        }
                    }
                    this.SqlCondition += " " + s_SearchField;
                    // With the search type fixed at "1", the keyword is always matched as a
                    // substring. Example: keyword 0012 on field 1 appends " AND Bill_No LIKE
                    // '%0012%'", and any quote left in the keyword is doubled so it stays inside
                    // the SQL literal.
                    string keywordsSearchType = "1";
                    if (!string.IsNullOrEmpty(keywordsSearchType))
                    {
                        if (keywordsSearchType == "1")
                        {
                            this.SqlCondition += " LIKE '%" + keywords.Replace("'", "''") + "%'";
                        }
                        else if (keywordsSearchType == "2")
                        {
                            this.SqlCondition += " ='" + keywords.Replace("'", "''") + "'";
                        }
                    }
                    else
                    {
                        this.SqlCondition += " LIKE '%" + keywords.Replace("'", "''") + "%'";
                    }

                    // FindByValue returns null for a value that is not in the list, so setting
                    // Selected throws. The empty catch then leaves the dropdown cleared.
                    try
                    {
                        this.ddlSearchField.ClearSelection();
                        this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch
                    {
                    }
                    this.IfSearch = true;
                }

                string beginDate = this.Request.QueryString["begindate"];
                if (!string.IsNullOrEmpty(beginDate))
                {
                    // A date that fails DataValidator.IsDateTime is ignored rather than rejected,
                    // and IfSearch is left unchanged.
                    if (DataValidator.IsDateTime(beginDate))
                    {
                        DateTime dtBeginDate = DateTime.Parse(beginDate);
                        string s_BeginDate = dtBeginDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Create_Date>='" + s_BeginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        this.IfSearch = true;
                    }
                }
                string endDate = this.Request.QueryString["enddate"];
                if (!string.IsNullOrEmpty(endDate))
                {
                    if (DataValidator.IsDateTime(endDate))
                    {
                        DateTime dtEndDate = DateTime.Parse(endDate);
                        // The end date becomes exclusive at midnight of the next day, so the whole
                        // end day is included: an end date of day D gives Create_Date < D+1. The
                        // begin date keeps its time of day and is inclusive.
                        string s_EndDate = dtEndDate.AddDays(1d).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Create_Date<'" + s_EndDate + "'";
                        this.txtEndDate.Text = endDate;
                        this.IfSearch = true;
                    }
                }
                // The date rule only restores the dropdown; it adds nothing to SqlCondition.
                string dateRule = this.context.GetStringFromQueryString("daterule");
                if (!string.IsNullOrEmpty(dateRule))
                {
                    try
                    {
                        this.ddlDateRule.ClearSelection();
                        this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                    }
                    catch
                    {
                    }
                }
                string stockStatus = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["status"]);
                if (!string.IsNullOrEmpty(stockStatus))
                {
                    // Status and result filters compare against the stored codes, which the
                    // dropdowns hold as enum integers in text form.
                    this.SqlCondition += " AND Status='" + stockStatus.Replace("'", "''") + "'";
                    this.IfSearch = true;

                    try
                    {
                        this.ddlStocktakingStatus.ClearSelection();
                        this.ddlStocktakingStatus.Items.FindByValue(stockStatus).Selected = true;
                    }
                    catch
                    {
                    }
                }

                string stockResult = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["result"]);
                if (!string.IsNullOrEmpty(stockResult))
                {
                    this.SqlCondition += " AND Stocktaking_Result='" + stockResult.Replace("'", "''") + "'";
                    this.IfSearch = true;

                    try
                    {
                        this.ddlStocktakingResult.ClearSelection();
                        this.ddlStocktakingResult.Items.FindByValue(stockResult).Selected = true;
                    }
                    catch
                    {
                    }
                }


                // The row count is taken only here, on the first load. PageTo callbacks reuse
                // RdCnt and SqlCondition as they stand.
                this.RdCnt = this.stocktaking.GetStockingBillDataListCnt(this.SqlCondition);
            }
        }

        private bool LoadMainData(int currPage)
        {
            try
            {
                string order = this.OrderBy;
                // Loads one page of PageSize rows in OrderBy order (RID descending as set on first
                // load) and binds it together with the pager. On error the message goes to result
                // and Act renders nothing.
                DataTable dt = this.stocktaking.GetStocktakingBillDataList(currPage, this.PageSize, this.SqlCondition, order);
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
            if (actName == "PageTo")
            {
                if (!this.LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                this.result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                return;
            }


            // customArg carries comma-separated bill IDs before the '$'. An empty list writes an
            // ERROR-prefixed message and ends the response.
            string[] readys = customArg.Split(new char[] { '$' });
            string ids = readys[0];
            string comIds = readys[1];
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] a_ids = ids.Split(new char[] { ',' });
            if (actName == "Cancel")
            {
                // Cancel and BackToLastStep each take exactly one bill. With more than one ID the
                // call stops with a message and changes nothing.
                if (a_ids.Length > 1)
                {
                    this.result = "每次只能选中一项进行操作！";
                    return;
                }
                try
                {
                    string errorInfo = null;
                    // A non-numeric ID makes int.Parse throw, and the catch below reports it. A
                    // refusal from the business layer comes back in errorInfo instead.
                    bool ifSuccess = this.stocktaking.CancelStocktaking(int.Parse(ids), out errorInfo);
                    if (!ifSuccess)
                    {
                        this.result = "取消失败：" + errorInfo;
                    }
                    else
                    {
                        this.result = "取消成功！";
                    }
                }
                catch (Exception ex)
                {
                    this.result = "取消失败：" + ex.Message;
                }
            }
            else if (actName == "BackToLastStep")
            {
                if (a_ids.Length > 1)
                {
                    this.result = "每次只能选中一项进行操作！";
                    return;
                }
                try
                {
                    string errorInfo = null;
                    bool ifSuccess = this.stocktaking.BackStockBillToLastStep(Convert.ToInt32(ids), out errorInfo);
                    if (!ifSuccess)
                    {
                        this.result = "操作失败：" + errorInfo;
                    }
                    else
                    {
                        this.result = "操作成功！";
                    }
                }
                catch (Exception ex)
                {
                    this.result = "操作失败：" + ex.Message;
                }
            }
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to the keyword box's tooltip counts as empty, so an untouched box adds no
            // keyword filter.
            string keywords = this.txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
            string dateRule = this.ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();

            string stockStatus = this.ddlStocktakingStatus.SelectedValue;
            string stockResult = this.ddlStocktakingResult.SelectedValue;

            // Every filter is written into the URL, empty ones too; Page_Load skips empty values,
            // so they add no condition.
            string url = "status=" + stockStatus + "&result=" + stockResult +
                "&keywords=" + Server.UrlEncode(keywords) +
                "&searchfield=" + searchField + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule;
            // A pagesize already in the URL is carried over, so the chosen page size survives a
            // new search.
            if (!string.IsNullOrEmpty(this.Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + this.Request.QueryString["pagesize"];
            }
            // Redirecting with endResponse set to true stops this request, and the filtered list
            // is built by the request that follows.
            Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + url, true);
        }

        protected void ddlStocktakingStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing either dropdown runs a search at once, using all of the current control
            // values.
            this.btnSearch_Click(sender, e);
        }

        protected void ddlStocktakingResult_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        public void LoadStocktakingStatus()
        {
            // The first item has an empty value, which Page_Load treats as no status filter. Each
            // enum member follows, with its display text and its integer as the value, in the same
            // form that Status is compared in.
            this.ddlStocktakingStatus.Items.Add(new System.Web.UI.WebControls.ListItem("盘点状态", ""));
            var statusValues = Enum.GetValues(typeof(Core.Enums.StockManage.StocktakingBillStatus));
            // foreach over int unboxes each enum value, which works because the loop treats int as
            // the enum's underlying type.
            foreach (int status in statusValues)
            {
                ListItem item = new ListItem(Core.Enums.StockManage.StocktakingBillStatusConverter.Convert_Value_ToText(status.ToString(), false), status.ToString());
                this.ddlStocktakingStatus.Items.Add(item);
            }
        }
        public void LoadStocktakingResult()
        {
            // Same pattern for results: an empty value first, meaning no filter, then each
            // StocktakingResult member.
            this.ddlStocktakingResult.Items.Add(new System.Web.UI.WebControls.ListItem("盘点结果", ""));
            var resultValues = Enum.GetValues(typeof(Core.Enums.StockManage.StocktakingResult));
            foreach (int resultValue in resultValues)
            {
                ListItem item = new ListItem(Core.Enums.StockManage.StocktakingResultConverter.Convert_Value_ToText(resultValue.ToString(), false), resultValue.ToString());
                this.ddlStocktakingResult.Items.Add(item);
            }
        }

        /// <summary>
        /// Returns the cancel link only for bills that are neither canceled nor finished; for those
        /// two statuses it returns an empty string, so no icon appears.
        /// </summary>
        public string ShowCancelIcon(string key, string status)
        {
            if (status == ((int)Core.Enums.StockManage.StocktakingBillStatus.Canceled).ToString("d")
                || status == ((int)Core.Enums.StockManage.StocktakingBillStatus.Finished).ToString("d"))
            {
                return "";
            }
            return "<a href=\"#\" onclick=\"javascript:cancel('" + key + "');\"><img src=\"/admin/icons/delete.png\" alt=\"\"/></a>";
        }
    }
}
