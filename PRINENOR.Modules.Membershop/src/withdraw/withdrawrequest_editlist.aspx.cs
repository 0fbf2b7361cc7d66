/*
 * Lists withdrawal requests on a paged admin page, filters them by query-string values, and
 * exports the filtered set to Excel. On first load, Page_Load turns the query string into a SQL
 * WHERE fragment held in SqlCondition, restores the filter controls from it, and computes the row
 * count and summed amount. Later page changes arrive through Act, which reuses that condition via
 * LoadMainData. Searching never filters in place: btnSearch_Click and the status drop-down
 * redirect to this page with a new query string, so each filter change starts a fresh non-postback
 * load, and the export handler reads the same SqlCondition and OrderBy.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Withdraw;
using PRINENOR.Modules.Membershop.Core.Enums.Withdraw;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.Membershop.withdraw
{
    public class withdrawrequest_editlist : BasePage_EditList_Pager_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlStatus;
        protected DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater rpMain;
        protected HiddenField hfCurrPage;

        /// <summary>
        /// Kept in ViewState so the total computed on the first load survives postbacks;
        /// Convert.ToDecimal of a missing entry (null) yields 0.
        /// </summary>
        protected decimal TotalAmount { get { return Convert.ToDecimal(this.ViewState["TotalAmount"]); } set { this.ViewState["TotalAmount"] = value; } }

        private void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // The status items must exist before either branch below tries to select one by
                // value.
                LoadStatusItems();

                base.SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;//获取或设置页面是否需要加载搜索条件
                // "1>0" is always true, so every later filter can be appended the same way as "
                // AND ...".
                SqlCondition = "1>0";
                OrderBy = "RID DESC";

                // A plain visit without issearch shows only requests in the NewRequest status.
                if (Request.QueryString["issearch"] == null)
                {
                    // ToString("d") gives the enum's numeric value as text, the same form
                    // LoadStatusItems uses for item values, so FindByValue below can match it.
                    var defaultStatus = Status.NewRequest.ToString("d");//默认查询 待处理状态的数据
                    SqlCondition += " AND Status='" + defaultStatus + "'";
                    this.IfSearch = true;
                    try
                    {
                        ddlStatus.ClearSelection();
                        // FindByValue returns null when no item has that value, and the empty
                        // catch swallows the resulting exception, leaving nothing selected.
                        ddlStatus.Items.FindByValue(defaultStatus).Selected = true;
                    }
                    catch { }
                }
                else
                {
                    #region 处理查询条件

                    string condKeywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string condSearchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // The keyword filter applies only when both keywords and field are given, and
                    // appends " AND <column> <operator> '<literal>'".
                    if (!string.IsNullOrEmpty(condKeywords) && !string.IsNullOrEmpty(condSearchField))
                    {
                        SqlCondition += " AND";
                        txtKeyWords.Text = condKeywords;

                        string seachField = "";
                        if (!string.IsNullOrEmpty(condSearchField))
                        {
                            // Field codes 1, 2 and 3 map to fixed column names; any other code
                            // throws and aborts the page load.
                            if (condSearchField == "1")
                            {
                                seachField = "Member_Name";
                            }
                            else if (condSearchField == "2")
                            {
                                seachField = "MobileNo";
                            }
                            else if (condSearchField == "3")
                            {
                                seachField = "Operator_Name";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + seachField);
                            }
                        }

                        SqlCondition += (" " + seachField);
                        // Quotes are doubled after the filtering call, so O'Neil becomes O''Neil
                        // inside the literal.
                        string keywordsLiteral = EscapeSqlLiteral(condKeywords);
                        string condSearchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // Search type 1, or no search type, gives a contains match with LIKE
                        // '%...%'; type 2 gives an exact equality match.
                        if (!string.IsNullOrEmpty(condSearchType))
                        {
                            if (condSearchType == "1")
                            {
                                SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                            }
                            else if (condSearchType == "2")
                            {
                                SqlCondition += " ='" + keywordsLiteral + "'";
                            }
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                        }

                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(condSearchField).Selected = true;
                        }
                        catch { }

                        this.IfSearch = true;
                    }


                    // The begin date is used only if DataValidator.IsDateTime accepts it, and it
                    // is an inclusive lower bound.
                    string condBeginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(condBeginDate) && DataValidator.IsDateTime(condBeginDate))
                    {
                        SqlCondition += " AND Request_Date>='" + condBeginDate + "'";
                        txtBeginDate.Text = condBeginDate;
                        this.IfSearch = true;
                    }
                    string condEndDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(condEndDate) && DataValidator.IsDateTime(condEndDate))
                    {
                        // The end bound is moved to the start of the following day and made
                        // exclusive, so an end day D becomes Request_Date < D+1 and a request at
                        // 23:59 on D still matches.
                        DateTime dt = DateTime.Parse(condEndDate);
                        string dayAfterEnd = dt.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Request_Date<'" + dayAfterEnd + "'";
                        txtEndDate.Text = condEndDate;
                        this.IfSearch = true;
                    }

                    // The date rule only restores the drop-down selection; it adds nothing to
                    // SqlCondition.
                    string condDateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(condDateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(condDateRule).Selected = true;
                        }
                        catch { }
                    }

                    //获取或设置页面是否需要加载搜索条件(扩展)
                    string condStatus = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["status"]);
                    if (!string.IsNullOrEmpty(condStatus))
                    {
                        // An empty status value, the drop-down's first item, skips this block, so
                        // no status filter is applied.
                        SqlCondition += " AND Status='" + EscapeSqlLiteral(condStatus) + "'";
                        this.IfSearch = true;
                        try
                        {
                            ddlStatus.ClearSelection();
                            ddlStatus.Items.FindByValue(condStatus).Selected = true;
                        }
                        catch { }
                    }
                    #endregion
                }

                // The count and total are computed only here, on the first load, from the final
                // SqlCondition.
                RdCnt = request.GetDataListCnt(SqlCondition);
                decimal totalAmount = 0.0M;
                // The sum comes back through the out parameter, and storing it in TotalAmount
                // keeps it for later postbacks.
                request.GetTotalAmount(SqlCondition, out totalAmount);
                this.TotalAmount = totalAmount;
            }
        }

        /// <summary>
        /// A single business object per page instance, used by Page_Load, LoadMainData and the
        /// export handler.
        /// </summary>
        PRINENOR.Modules.Membershop.Core.Business.Withdraw.WithdrawRequest request = new PRINENOR.Modules.Membershop.Core.Business.Withdraw.WithdrawRequest();

        /// <summary>
        /// Doubles each single quote so the value stays inside the surrounding quoted SQL literal;
        /// null is returned unchanged.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = this.OrderBy;
                // For SQL2000 configurations the RID sort is wrapped in a cast to int; other
                // databases and other orderings pass through unchanged.
                if (orderBy == "RID ASC") { orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC"; }
                else if (orderBy == "RID DESC") { orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC"; }
                var dataSource = request.GetDataList(currPage, PageSize, this.SqlCondition, orderBy);
                base.BindDataAndPager(currPage, dataSource);
                return true;
            }
            catch (Exception ex)
            {
                // On failure the message goes into result, and returning false stops Act from
                // rendering the repeater.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 执行具体的自定义操作
        /// </summary>
        /// <param name="actName">自定义的动作名称</param>
        /// <param name="customArg">向服务端传递的参数</param>
        /// <param name="pageIndex">附加的服务端保留参数（例如当前ListData的页码）</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo re-queries the requested page and returns the repeater's rendered HTML
            // through result; int.Parse throws if pageIndex is not numeric.
            if (actName == "PageTo")
            {
                //页码切换（执行页码切换动作时会回传当前点击的页码）
                if (!LoadMainData(int.Parse(pageIndex))) return;
                result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                return;
            }

            // customArg is expected in the form "ids$time"; without a '$', index 1 throws.
            string time = customArg.Split('$')[1];

            string ids = customArg.Split('$')[0];

            if (ids.Length == 0)
            {
                // Response.End stops the request here when no ids were sent.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] oneIds = ids.Split(',');
        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = this.OrderBy;
            // Uses the unpaged GetDataList overload with the current condition, so the export
            // covers every matching row and not only the current page.
            DataTable dataSource = request.GetDataList(this.SqlCondition, orderBy);
            DataTable dtExport = new DataTable();
            dtExport.TableName = "提现申请";
            var cols = new List<DataColumn>() {
                  new  DataColumn(){ColumnName="MemberID",Caption="会员ID"},
                  new  DataColumn(){ColumnName="Member_Name",Caption="会员姓名"},
                  new  DataColumn(){ColumnName="MobileNo",Caption="手机号"},

                  new  DataColumn(){ColumnName="Withdraw_Amount",Caption="提现金额"},
                  new  DataColumn(){ColumnName="Account_No",Caption="提现账户"},
                  new  DataColumn(){ColumnName="Bank_Name",Caption="开户行"},
                  new  DataColumn(){ColumnName="Account_Name",Caption="户名"},
                  new  DataColumn(){ColumnName="Account_Type",Caption="账户类型"},
                  new  DataColumn(){ColumnName="Request_Date",Caption="申请时间"},

                  new  DataColumn(){ColumnName="Status",Caption="处理状态"},
                  new  DataColumn(){ColumnName="Process_Desc",Caption="处理结果"},
                  new  DataColumn(){ColumnName="Process_Date",Caption="处理时间"},
                  new  DataColumn(){ColumnName="Operator_Name",Caption="受理人姓名"},
                  new  DataColumn(){ColumnName="Operator_Code",Caption="受理人代码"},
                  new  DataColumn(){ColumnName="Withdraw_BizNo",Caption="提现业务流水号"}

            };
            // The template columns set no DataType, so each copied column keeps the default string
            // type and source values are stored as text.
            foreach (var c in cols)//遍历字段
            {
                DataColumn col = new DataColumn();
                col.ColumnName = c.ColumnName;
                col.DataType = c.DataType;
                col.Caption = c.Caption;
                dtExport.Columns.Add(col);
            }
            foreach (DataRow dr in dataSource.Rows)//遍历数据行
            {
                var rowExport = dtExport.NewRow();

                foreach (DataColumn col in dtExport.Columns)
                {
                    // Every export column name must exist in the source table, or the indexer
                    // throws.
                    rowExport[col.ColumnName] = dr[col.ColumnName];


                    // Status and Account_Type hold raw codes in the source, and here they are
                    // replaced with their display text.
                    switch (col.ColumnName)
                    {
                        case "Status"://处理状态，需要特殊处理
                            rowExport[col.ColumnName] = PRINENOR.Modules.Membershop.Core.Enums.Withdraw.StatusConverter.Convert_Value_ToText(dr[col.ColumnName].ToString(), false);
                            break;
                        case "Account_Type"://账户类型，需要特殊处理
                            rowExport[col.ColumnName] = PRINENOR.Modules.Membershop.Core.Enums.Withdraw.AccountTypeConverter.Convert_Value_ToText(dr[col.ColumnName].ToString(), false);
                            break;
                    }
                }

                dtExport.Rows.Add(rowExport);
            }
            var dtList = new List<DataTable>() { dtExport };
            // The export is a single-sheet list named after the table.
            ExcelHelper.ExportToExcel_AspNet(dtExport.TableName, dtList, "");

        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to the tooltip placeholder counts as no keywords.
            string condKeywords = txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string condSearchField = ddlSearchField.SelectedValue;
            string condSearchType = "1";//查询方式（1：模糊查询，2：精确查询）
            string condDateRule = ddlDateRule.SelectedValue;
            string condBeginDate = txtBeginDate.Text.Trim();
            string condEndDate = txtEndDate.Text.Trim();

            // Only the keywords and the status are URL-encoded; the field, dates and date rule are
            // appended as entered.
            string queString = "keywords=" + Server.UrlEncode(condKeywords) +
                "&searchfield=" + condSearchField +
                "&seachtype=" + condSearchType +
                "&begindate=" + condBeginDate +
                "&enddate=" + condEndDate +
                "&daterule=" + condDateRule +//(扩展)
                "&status=" + Server.UrlEncode(ddlStatus.SelectedValue) +
                "&issearch=1";

            // The page size is carried over, so it is kept across searches.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queString += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Redirect with endResponse true ends this request, and the new GET runs as a
            // non-postback load, so Page_Load rebuilds SqlCondition from these values.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queString, true);
        }

        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A status change runs the full search, so the new status is combined with the other
            // filter fields still on the form.
            btnSearch_Click(sender, e);
        }

        public void LoadStatusItems()
        {
            // The first item has an empty value, which Page_Load treats as no status filter.
            this.ddlStatus.Items.Add(new ListItem("申请状态", ""));
            var statuss = Enum.GetValues(typeof(Status));
            // Each enum value is read as an int, giving item values in the same numeric text form
            // that Page_Load compares and selects by.
            foreach (int s in statuss)
            {
                var li = new ListItem(PRINENOR.Modules.Membershop.Core.Enums.Withdraw.StatusConverter.Convert_Value_ToText(s.ToString(), false), s.ToString());
                this.ddlStatus.Items.Add(li);
            }
        }

        /// <summary>
        /// Gives the base pager class the repeater it binds each page of data to.
        /// </summary>
        protected override Repeater RpMainData { get { return this.rpMain; } }
    }
}
