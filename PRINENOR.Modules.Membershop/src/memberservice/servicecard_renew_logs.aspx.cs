/*
 * Lists service card renewal log records page by page, and lets staff revoke one renewal at a time
 * or export the filtered list to Excel. On a fresh GET, Page_Load turns query-string filters into
 * a SQL WHERE fragment in SqlCondition, sets OrderBy and stores the match count in RdCnt.
 * btnSearch_Click never queries; it redirects back with the form values so Page_Load rebuilds the
 * filter. Callbacks reach Act, which pages through LoadMainData or revokes a renewal, and the
 * Excel export reads the same SqlCondition and OrderBy.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.MemberService;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.MemberService;
using ProductService = PRINENOR.Modules.Membershop.Core.Enums.MemberService.ProductService;
namespace PRINENOR.Modules.Membershop.memberservice
{
    public partial class servicecard_renew_logs : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// 加载初始化数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e)
        {
            // All filter parsing happens only on a fresh request, such as the redirect from
            // btnSearch_Click. Postbacks and callbacks skip this block.
            if (!Page.IsPostBack)
            {
                //加载状态
                LoadStatusItems();
                //①.保存当前点到控件中，如果不保存，分页时
                //因无法确定当前点而出错
                this.SaveCurrentPageIndex(hfCurrPage);
                //②.如果是第一页加载，则执行绑定数据源操作
                //设置查询条件和结果集排序方式
                this.IfSearch = false;
                // The always-true seed lets every later filter be appended as " AND ..." without
                // checking whether it is the first condition.
                this.SqlCondition = "1>0";
                // Newest records come first, and paging and the Excel export use the same order.
                this.OrderBy = "RID DESC";

                // Without an issearch key the page was not opened by the search redirect, so it
                // shows only records in the Normal status.
                if (Request.QueryString["issearch"] == null)
                {
                    // ToString("d") writes the enum's numeric value, so Status is compared with
                    // that number as a quoted literal. This assignment replaces the seed instead
                    // of appending to it.
                    SqlCondition = "Status='" + ProductService.Status.Normal.ToString("d") + "'";
                    this.IfSearch = true;
                    try
                    {
                        // Setting SelectedValue to a value that is not in the list throws, and the
                        // empty catch then leaves the dropdown unselected.
                        ddlStatus.ClearSelection();
                        ddlStatus.SelectedValue = ProductService.Status.Normal.ToString("d");
                    }
                    catch { }

                }
                else
                {

                    //按状态查找匹配
                    int status = context.GetIntFromQueryString("status");
                    // A status of -1 is taken as no status filter.
                    if (status != -1)
                    {
                        // The status is an int and is appended unquoted, so status=1 gives "1>0
                        // AND Status=1".
                        SqlCondition += " AND Status=" + status;
                        this.IfSearch = true;
                        try
                        {
                            ddlStatus.ClearSelection();
                            // FindByValue returns null for an unknown value; the
                            // NullReferenceException that follows is swallowed so the page still
                            // loads.
                            ddlStatus.Items.FindByValue(status.ToString()).Selected = true;
                        }
                        catch { }
                    }

                    //按关键字及搜索类型查找匹配
                    string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword filter needs both the keyword and the field code; either one alone
                    // is ignored.
                    if (!string.IsNullOrEmpty(keyWords) && !string.IsNullOrEmpty(searchField))
                    {
                        // The column and operator are appended in the steps below. For example,
                        // searchfield=2 and keywords=AB complete the fragment as " AND CardNo LIKE
                        // '%AB%'".
                        SqlCondition += " AND";
                        txtKeyWords.Text = keyWords;
                        string pricisefiled = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Only codes 1 to 5 map to columns, and they must match the item
                            // values of ddlSearchField, which btnSearch_Click sends and the code
                            // below reselects.
                            if (searchField == "1")
                            {
                                pricisefiled = "[Name]";
                            }
                            else if (searchField == "2")
                            {
                                pricisefiled = "CardNo";
                            }
                            else if (searchField == "3")
                            {
                                pricisefiled = "Operator_Name";
                            }
                            else if (searchField == "4")
                            {
                                pricisefiled = "UID";
                            }
                            else if (searchField == "5")
                            {
                                pricisefiled = "Item_Name";
                            }
                            else
                            {
                                // Any other code ends the page load with an exception instead of
                                // searching an unmapped column.
                                throw new Exception("未知的searchField:" + pricisefiled);
                            }
                        }
                        SqlCondition += " " + pricisefiled;

                        //添加按类型查找匹配
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // Single quotes are doubled so a quote typed in the keyword stays inside
                        // the quoted SQL literal.
                        string keyWordsLiteral = keyWords.Replace("'", "''");
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            // searchtype 1 is a substring match with LIKE '%...%', and 2 is an
                            // exact match.
                            if (searchType == "1")
                            {
                                SqlCondition += " LIKE " + "'%" + keyWordsLiteral + "%'";
                            }
                            else if (searchType == "2")
                            {
                                SqlCondition += " " + "='" + keyWordsLiteral + "'";
                            }
                        }
                        else
                        {
                            // Without a searchtype, the match falls back to the substring form.
                            SqlCondition += " LIKE " + "'%" + keyWordsLiteral + "%'";
                        }
                        try
                        {
                            ddlSearchField.ClearSelection();
                            // Reselects the chosen field so the form shows the search that
                            // produced the list.
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        this.IfSearch = true;
                    }

                    //按开始日期查找匹配
                    string beginDate = Request.QueryString["begindate"];
                    // A date is used only when DataValidator accepts it, so an unparsable value is
                    // dropped before it reaches DateTime.Parse.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        // The invariant format keeps the SQL literal the same whatever the server
                        // culture is. The start bound is inclusive.
                        SqlCondition += " AND Renew_Date>='" + DateTime.Parse(beginDate).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "'";
                        txtBeginDate.Text = beginDate;
                        this.IfSearch = true;
                    }
                    //按结束日期查找匹配
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime dt = DateTime.Parse(endDate);
                        //由于是datetime类型，所以这里需要加一天。
                        string endDateStr = dt.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        // The end bound is exclusive at midnight of the following day, so an end
                        // date D becomes Renew_Date < D+1 and times up to 23:59:59 on D still
                        // match.
                        SqlCondition += " AND Renew_Date<'" + endDateStr + "'";
                        txtEndDate.Text = endDate;
                        this.IfSearch = true;
                    }

                    //按日期类型查找
                    string dateruleStr = context.GetStringFromQueryString("daterule");
                    // The date rule only restores the dropdown selection and adds nothing to
                    // SqlCondition.
                    if (!string.IsNullOrEmpty(dateruleStr))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateruleStr).Selected = true;
                        }
                        catch { }

                    }

                }


                //获取总记录数
                RdCnt = renewLog.GetDataListCnt(SqlCondition);
            }
        }


        /// <summary>
        /// 加载及绑定数据
        /// </summary>
        /// <param name="currPage">要加载的页码</param>
        private bool LoadMainData(int currPage)
        {
            // Fetches page currPage, PageSize rows long, under the stored filter and order, and
            // the base page then binds the repeater and pager. An exception becomes a message in
            // result and a false return, so Act stops before rendering.
            try
            {
                //结果集排序方式
                string orderBy = this.OrderBy;
                //获取分页后的数据源
                DataTable dt = renewLog.GetDataList(currPage, this.PageSize, this.SqlCondition, orderBy);
                //绑定数据源及pager
                base.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception exp)
            {
                this.result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }



        /// <summary>
        /// Handles client callbacks. Paging actions re-render the repeater. Any other action
        /// expects customArg as "ids$reason", with comma-separated ids before the first '$', and
        /// without a '$' the [1] index throws. The outcome goes back to the client through result.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // CompletePageTo recounts before loading the page, so the pager total reflects
                // rows that changed since Page_Load counted them.
                if (actName == "CompletePageTo")
                    RdCnt = renewLog.GetDataListCnt(SqlCondition);

                //页码切换（使用Callback技术）
                if (!LoadMainData(int.Parse(pageIndex))) return;

                // The repeater is rendered to an HTML string, which becomes the callback response.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }

            //切割客户端提交上来的参数
            string reason = customArg.Split('$')[1];
            //切割客户端提交的ID串
            string ids = customArg.Split('$')[0];
            // An empty id list writes an ERROR line and ends the response, so no action runs.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            //将提交上来的以逗号分割的ID字符串转换为数组
            string[] idstrs = ids.Split(',');
            //判断执行那种操作
            if (actName == "CX")
            {
                //根据需求，仅支持对单个服务卡续期进行撤销，所以当服务卡选中项超过1项时拒绝撤销
                if (idstrs.Length > 1)
                {
                    // Revoking is limited to one selected record. With more, nothing changes and a
                    // failure result is returned.
                    this.result = CreateServerActResult("每次只能选中一项进行处理！", false);
                    return;
                }
                try
                {
                    // The reason is filtered the same way as the query-string inputs before it is
                    // passed on.
                    string cxreason = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(reason);
                    string cxlogid = null;
                    string msg = null;
                    // ids holds a single id here, so it is parsed whole. RenewCX reports failure
                    // through its return value, with msg as the explanation, and the operator's
                    // employee and shop details go with the call.
                    if (!new PRINENOR.Modules.Membershop.Core.Business.MemberService.ProductService().RenewCX(int.Parse(ids), EmployeeID, EmployeeName, ShopCode, ShopName, cxreason, this.SystemConfig, out msg))
                    {
                        this.result = CreateServerActResult("撤销失败：" + msg, false);
                    }
                    else
                    {
                        this.result = CreateServerActResult("撤销成功！", true, cxlogid);
                    }

                }
                catch (Exception exp)
                {
                    // Exceptions, such as a non-numeric id from int.Parse, become a revoke failure
                    // instead of escaping the callback.
                    this.result = CreateServerActResult("撤销失败：" + exp.Message, false);

                }
            }
        }

        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //结果集排序方式
            string orderBy = this.OrderBy;
            //获取筛选出满足条件的记录
            DataTable allData_dt = renewLog.GetDataList(this.SqlCondition, orderBy);
            //新建表用于存储导出到Excel的数据
            DataTable saveas_dt = new DataTable();
            // The table name is also the first argument passed to the exporter.
            saveas_dt.TableName = "服务续期记录";
            //先复制满足条件的记录的数据结构，并对一些字段换上中文Caption名
            List<DataColumn> dcList = new List<DataColumn>()
            {
                new DataColumn() {ColumnName = "ServiceCardID", Caption="服务卡ID"},
                 new DataColumn() {ColumnName = "MemberID", Caption="会员ID"},
                  new DataColumn() {ColumnName = "CardNo", Caption="会员卡号"},
                   new DataColumn() {ColumnName = "Name", Caption ="会员姓名"},
                   new DataColumn() {ColumnName = "MobileNo", Caption="手机号"},
                   new DataColumn() {ColumnName = "Item_Name", Caption="商品名称"},
                   new DataColumn() {ColumnName = "Renew_Number", Caption="续期时长"},
                    new DataColumn() {ColumnName = "Renew_Unit", Caption = "续期时长单位"},
                    new DataColumn() {ColumnName = "Renew_Amount", Caption = "续期金额"},
                    new DataColumn() {ColumnName = "PayType_Name", Caption = "支付方式"},
                    new DataColumn() {ColumnName = "Service_EndDate", Caption="服务续至"},
                    new DataColumn() {ColumnName = "Remark",Caption="备注"},
                   new DataColumn() {ColumnName = "Renew_Date", Caption = "续期时间"},
                    new DataColumn() {ColumnName = "Operator_Name", Caption = "操作员"},
                    new DataColumn() {ColumnName = "Shop_Name", Caption = "续期门店"}
            };
            // Each definition is copied into a fresh column. new DataColumn() defaults to the
            // string type, so every exported column holds text.
            foreach (var item in dcList)
            {
                DataColumn col = new DataColumn();
                col.ColumnName = item.ColumnName;
                col.DataType = item.DataType;
                col.Caption = item.Caption;
                saveas_dt.Columns.Add(col);
            }

            //遍历要导出的数据源
            foreach (DataRow row in allData_dt.Rows)
            {
                DataRow dr = saveas_dt.NewRow();
                foreach (DataColumn dc in saveas_dt.Columns)
                {
                    // Values are copied by column name, so every listed name must exist in the
                    // query result, or the indexer throws.
                    dr[dc.ColumnName] = row[dc.ColumnName];
                }
                saveas_dt.Rows.Add(dr);
            }
            List<DataTable> Data_dt = new List<DataTable>();
            //将处理好的源数据加入到表列表中
            Data_dt.Add(saveas_dt);
            // Exports the one table built above, using the filter and order the list page is
            // showing.
            ExcelHelper.ExportToExcel_AspNet(saveas_dt.TableName, Data_dt, "");
        }

        #region 查询事件处理
        /// <summary>
        /// 按输入的查询条件跳转进行查找匹配操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Serialises the form inputs into a query string with issearch=1 and redirects, so
            // Page_Load rebuilds the filter on a fresh GET.
            string status = ddlStatus.SelectedValue;
            // Text equal to the tooltip hint counts as no keyword.
            string keyWords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            // The search type is fixed at 1, the substring match.
            string searchtype = "1";
            string daterule = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();
            string filter = "status=" + status + "&keywords=" + Server.UrlEncode(keyWords) + "&searchfield=" + searchField + "&seachtype=" + searchtype
                + "&begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=1";
            // A pagesize value already in the URL is carried into the redirect target.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
                filter += "&pagesize=" + Request.QueryString["pagesize"];
            // With endResponse set to true, this request stops at the redirect.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + filter, true);
        }
        #endregion

        #region 搜索相关
        /// <summary>
        /// 状态选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the status reruns the search at once through the same redirect.
            btnSearch_Click(sender, e);
        }


        /// <summary>
        /// 加载状态列表
        /// </summary>
        public void LoadStatusItems()
        {
            // The empty-valued first item stands for all statuses.
            ddlStatus.Items.Add(new ListItem("记录状态", ""));
            Array items = Enum.GetValues(typeof(ProductService.Status));
            ListItem li;
            // Enum values are unboxed to int, which requires ProductService.Status to have an int
            // underlying type. Each item takes the number as its value and the converted text as
            // its label.
            foreach (int item in items)
            {
                li = new ListItem(ProductServiceConverter.StatusConverter.Convert_Value_ToText(item.ToString()), item.ToString());
                ddlStatus.Items.Add(li);
            }
        }
        #endregion

        #region UI helper
        protected string ShowCXIcon(string key, string status)
        {
            // Records in the Invalid status get no revoke link.
            if (status == ProductService.Status.Invalid.ToString("d"))
                return "";
            // The record key is passed as both arguments of the client function scx.
            return "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + key + "');\"><img src=\"/admin/icons/undo.png\" alt=\"撤销\"/></a>";
        }

        #endregion

        #region PropPageInterface Member
        //各继承页面
        protected override Repeater RpMainData
        {
            // Gives the base page the repeater it binds and pages.
            get { return rpMain; }
        }
        #endregion

        /// <summary>
        /// One business object per page instance serves counting, paging and export.
        /// </summary>
        ProductServiceRenewLog renewLog = ProductServiceRenewLog.CreateInstance();

    }
}
