/*
 * Paged list of service cards with search, Excel export and two bulk actions. On the first
 * request, Page_Load builds SqlCondition from the query string, or from defaults (last month,
 * normal status) when issearch is absent. It restores the search controls and stores the matching
 * row count in RdCnt. Later asynchronous calls go through Act, which either renders a requested
 * page of rpMain into result or runs the void (CX) or renewal-intention change action on the
 * posted ids. The export button reruns the same SqlCondition and OrderBy without paging. The
 * search button never queries directly: it encodes the control values into the query string and
 * redirects, so Page_Load does all the filtering.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Globalization;

using PRINENOR.Utils;

using PRINENOR.Modules.Membershop.Core.Models.MemberService;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.MemberService;
using PRINENOR.Modules.Membershop.Core.Enums.MemberService;

using StringHelper = PRINENOR.Utils.StringHelper;

namespace PRINENOR.Modules.Membershop.memberservice {
    //Act
    //itemservice.CX
    //进行作废操作

    //itemservice.ChangeRenewIntention
    //批量变更续期意向

    /// <summary>
    /// 【服务卡管理】的分页列表功能
    /// </summary>
    public partial class servicecard_editlist : BasePage_EditList_Pager_NoFresh {
        /// <summary>
        /// One service instance serves every query and action on this page.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.MemberService.ProductService productService = new PRINENOR.Modules.Membershop.Core.Business.MemberService.ProductService();

        #region 页面加载

        /// <summary>
        /// 使用本地模式进行页面初始化
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e) {
            //如果不是首次加载则直接返回
            if(Page.IsPostBack == false) {
                // The status list must be filled before the branches below try to select a status
                // value in it.
                LoadStatusItems(); //加载服务卡状态
                SaveCurrentPageIndex(this.hfCurrPage);

                //搜索条件
                IfSearch = false;
                // "1>0" is always true, so every later clause can be appended uniformly as " AND
                // ...".
                SqlCondition = "1>0";

                //排序方案
                OrderBy = "RID DESC";
                
                //如果没有任何的查询参数，则默认搜索最近一个月和状态特定的
                if(Request.QueryString["issearch"] == null) {

                    //设置起始时间为1个月前
                    this.txtBeginDate.Text = DateTime.Now.AddMonths(-1)
                    .ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                    //服务卡状态等于正常
                    SqlCondition = SqlCondition + " AND Status='" + ((int)PRINENOR.Modules.Membershop.Core.Enums.MemberService.ProductService.Status.Normal).ToString("d") + "' AND Register_Date>='"
                        + this.txtBeginDate.Text + "'";
                    IfSearch = true;
                    // ddlStatus.SelectedValue throws if the value is not in the list. The empty
                    // catch then leaves the list with no selection instead of failing the page.
                    try {
                        this.ddlStatus.ClearSelection();
                        this.ddlStatus.SelectedValue = ((int)PRINENOR.Modules.Membershop.Core.Enums.MemberService.ProductService.Status.Normal).ToString("d");
                    }
                    catch {
                    }
                }
                else {

                    //查询项：服务卡状态
                    int intStatus = this.context.GetIntFromQueryString("status");
                    // The status is parsed as an integer, so only digits reach the condition. -1
                    // means absent or not an integer, and then no status filter is added.
                    if(intStatus != -1) {
                        SqlCondition = SqlCondition + " AND Status=" + intStatus.ToString();
                        IfSearch = true;
                        try {
                            this.ddlStatus.ClearSelection();
                            this.ddlStatus.Items.FindByValue(intStatus.ToString()).Selected = true;
                        }
                        catch {
                        }
                    }

                    //查询项：关键词
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    // Both keyword values pass through FiltrateSqlInjectionCharacters. The keyword
                    // filter is added only when both are non-empty.
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    if(!String.IsNullOrEmpty(keywords) && !String.IsNullOrEmpty(searchField)) {

                        //变更查询条件
                        SqlCondition = SqlCondition + " AND";

                        //文本输入框赋值
                        this.txtKeyWords.Text = keywords;

                        //源字段映射到数据库字段
                        string fieldName = "";
                        if(!String.IsNullOrEmpty(searchField)) {
                            // Codes 1 to 8 map to fixed column names. Any other code throws, which
                            // aborts the page load, because this throw is not inside a try.
                            if(searchField == "1")
                                fieldName = "[Name]"; //会员姓名
                            else if(searchField == "2")
                                fieldName = "CardNo"; //会员卡号
                            else if(searchField == "3")
                                fieldName = "MobileNo"; //会员手机号
                            else if(searchField == "4")
                                fieldName = "MemberID"; //会员ID
                            else if(searchField == "5")
                                fieldName = "Operator_Name"; //操作员名称
                            else if(searchField == "6")
                                fieldName = "UID"; //商品唯一识别码
                            else if(searchField == "7")
                                fieldName = "Item_Name"; //商品名称
                            else if(searchField == "8")
                                fieldName = "Shop_Name"; //门店名称
                            else
                                throw new System.Exception("未知的searchField:" + searchField);
                        }

                        //积累SqlCondition
                        SqlCondition = SqlCondition + " " + fieldName;

                        //判断搜索类型
                        string literalKeywords = ToSqlStringLiteral(keywords);
                        // searchtype "1" gives a substring LIKE match and "2" an exact match. When
                        // the value is null or empty, the code defaults to LIKE, so keywords "abc"
                        // on CardNo become " AND CardNo LIKE '%abc%'".
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        if(!string.IsNullOrEmpty(searchType)) {
                            if(searchType == "1") //模糊搜索
                                SqlCondition = SqlCondition + " LIKE '%" + literalKeywords + "%'";
                            else if(searchType == "2") // 精确匹配
                                SqlCondition = SqlCondition + " ='" + literalKeywords + "'";
                        }
                        else
                            SqlCondition = SqlCondition + " LIKE '%" + literalKeywords + "%'";

                        // FindByValue returns null when no item has that value. The resulting
                        // exception is swallowed, so an unlisted value just leaves nothing
                        // selected.
                        try {
                            this.ddlSearchField.ClearSelection();
                            this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch {
                        }

                        //判断是否进行了搜索 ***
                        IfSearch = true;
                    }

                    //查询项：起始日期
                    string beginDate = Request.QueryString["begindate"];
                    if(!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate)) {
                        // Only strings that DataValidator accepts as dates are used. Quotes are
                        // doubled before the value is placed inside the SQL string.
                        SqlCondition = SqlCondition + " AND Register_Date>='" + ToSqlStringLiteral(beginDate) + "'";
                        this.txtBeginDate.Text = beginDate;

                        //判断是否进行了搜索(默认为系统默认值1个月，所以只要没有传递参数，且条件完全相同，进入本页就会自动查询当前系统默认值) ***
                        IfSearch = true;
                    }

                    //查询项：截止日期
                    string endDate = Request.QueryString["enddate"];
                    if(!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate)) {
                        // The end day is made inclusive by comparing with the start of the next
                        // day. An end date D becomes Register_Date < (D + 1 day), written as
                        // yyyy-MM-dd in the invariant culture, which covers every time on D.
                        DateTime dt = DateTime.Parse(endDate);
                        //截止日期加1
                        DateTime plusOneDay = dt.AddDays(1);

                        string nextDay = plusOneDay.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition = SqlCondition + " AND Register_Date<'" + nextDay + "'";
                        this.txtEndDate.Text = endDate;

                        //判断是否进行了搜索 ***
                        IfSearch = true;
                    }

                    //查询项：筛选规则-开卡时间
                    string dateRule = this.context.GetStringFromQueryString("daterule");
                    // The opening-date rule only restores its dropdown selection. It adds no SQL
                    // clause and does not set IfSearch.
                    if(!string.IsNullOrEmpty(dateRule)) {
                        try {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch {
                        }
                    }

                    //查询项：起始日期
                    string expireBeginDate = Request.QueryString["expirebegindate"];
                    if(!string.IsNullOrEmpty(expireBeginDate) && DataValidator.IsDateTime(expireBeginDate)) {
                        // This applies the same lower-bound pattern as the register date, on
                        // Service_EndDate.
                        SqlCondition = SqlCondition + " AND Service_EndDate>='" + ToSqlStringLiteral(expireBeginDate) + "'";
                        this.txtServiceExpireBeginDate.Text = expireBeginDate;

                        //判断是否进行了搜索 ***
                        IfSearch = true;
                    }

                    //查询项：截止日期
                    string expireEndDate = Request.QueryString["expireenddate"];
                    if(!string.IsNullOrEmpty(expireEndDate) && DataValidator.IsDateTime(expireEndDate)) {
                        // The expiry end date is also made inclusive by using "< next day" on
                        // Service_EndDate.
                        DateTime dt = DateTime.Parse(expireEndDate);
                        //截止日期加1
                        DateTime plusOneDay = dt.AddDays(1);

                        string nextDay = plusOneDay.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        SqlCondition = SqlCondition + " AND Service_EndDate<'" + nextDay + "'";
                        this.txtServiceExpireEndDate.Text = expireEndDate;

                        //判断是否进行了搜索 ***
                        IfSearch = true;
                    }

                    //查询项：筛选规则-服务到期时间
                    string expireDateRule = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["expiredaterule"]);
                    // The expiry rule sets IfSearch and restores its dropdown, but adds no SQL
                    // clause.
                    if(!string.IsNullOrEmpty(expireDateRule)) {
                        IfSearch = true;

                        try {
                            this.ddlServiceExpireDate.ClearSelection();
                            this.ddlServiceExpireDate.Items.FindByValue(expireDateRule).Selected = true;
                        }
                        catch {
                        }
                    }

                    //查询项：续期意向
                    int renewIntention = context.GetIntFromQueryString("renewintention");
                    // The value is parsed as an integer, so a non-numeric renewintention is
                    // treated as absent (-1) and ignored.
                    if(renewIntention != -1) {
                        SqlCondition = SqlCondition + " AND Renew_Intention=" + renewIntention.ToString();

                        //判断是否进行了搜索 ***
                        IfSearch = true;
                    }
                }
                
                //获取符合条件的数据行数
                RdCnt = productService.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// 转换为SQL字符串字面量内容（单引号加倍）
        /// </summary>
        private static string ToSqlStringLiteral(string value) {
            // Doubles single quotes so the value can sit inside a '...' SQL string. For example,
            // O'Neil becomes O''Neil. A null value returns an empty string.
            return value == null ? String.Empty : value.Replace("'", "''");
        }

        #region LoadMainData 数据加载
        //**********************************************************************************
        /// <summary>
        /// 加载数据
        /// </summary>
        private bool LoadMainData(int currPage) {
            // Reads one page using the current SqlCondition, OrderBy and PageSize, then hands the
            // rows to BindDataAndPager. It returns false after storing an error text in result.
            try {

                //排序赋值
                string strOrderBy = this.OrderBy;

                //******
                DataTable dataList = productService.GetDataList(currPage, PageSize, SqlCondition, strOrderBy);

                //绑定分页控件
                BindDataAndPager(currPage, dataList);

                return true;
            }
            catch(Exception exp) {
                // Act returns right after a false result, so this text becomes the response of the
                // paging call.
                result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }
        #endregion

        #endregion

        #region Ajax
        //**********************************************************************************
        /// <summary>
        /// Ajax的调用入口
        /// </summary>
        /// <param name="actName">操作名</param>
        /// <param name="customArg">用户参数</param>
        /// <param name="pageIndex">当前页数</param>
        protected override void Act(string actName, string customArg, string pageIndex) {
            #region 如果请求的是PageTo操作
            // PageTo only loads the requested page with the existing row count. CompletePageTo
            // first recounts RdCnt so the pager matches data changed by an action. The rendered
            // HTML of rpMain is returned through result.
            if(actName == "PageTo" || actName == "CompletePageTo") {

                //如果是CompletePageTo需要变更总行数
                if(actName == "CompletePageTo") {
                    RdCnt = productService.GetDataListCnt(SqlCondition);
                }

                //装入数据
                if(!LoadMainData(int.Parse(pageIndex))) return;

                //解析为字符串
                result = (new PRINENOR.Utils.Control()).RenderControl(this.rpMain);
                return;
            }
            
            #endregion

            //获得参数
            string id = customArg.Split('$')[0];
            // customArg must contain a '$': the part before it is a comma-separated id list, and
            // the part after it is the reason or the target renewal intention.
            string remark = customArg.Split('$')[1];
            // An empty id list ends the request with an ERROR text written directly to the
            // response.
            if(id.Length == 0) {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            /* 获得ID列表，如果该列表被删除或重复，不影响循环操作 */
            string[] idArray = id.Split(',');

            #region itemservice.CX 【作废】

            // Voiding handles one card per call. The remark is filtered and passed to SetInvalid
            // as the void reason, along with the operator and shop identity.
            if(actName == "CX") {
                //验证
                if(idArray.Length > 1) {
                    // Selecting two ids, for example "3,5", gives an array of length 2 and is
                    // rejected before any card is changed.
                    result = CreateServerActResult("每次只能选中一项进行处理！", false);
                    return;
                }

                try {
                    string _CXReason = SecurityHelper.FiltrateSqlInjectionCharacters(remark);

                    string resultKey = null, errorInfo = null;

                    // A non-integer id makes int.Parse throw, which the catch reports as a void
                    // failure. On success, resultKey is passed back to the client as an extra
                    // output value.
                    bool result_bool_call = productService.SetInvalid(int.Parse(id), this.EmployeeID, this.EmployeeName, this.ShopCode, this.ShopName, _CXReason, out errorInfo);
                    if(!result_bool_call) {
                        result = CreateServerActResult("作废失败：" + errorInfo, false);
                        return;
                    }
                    else {
                        result = CreateServerActResult("作废成功！", true, resultKey); //resultKey是给前台附加的一个输出参数值
                        return;
                    }
                }
                catch(Exception exp) {
                    result = CreateServerActResult("作废失败：" + exp.Message, false);
                    return;
                }
            }
            #endregion

            #region itemservice.ChangeRenewIntention 【批量变更续期意向】
            else if(actName == "ChangeRenewIntention") {

                //获取要变更的续期意向
                string expectRenewIntention = remark;

                //统计成功数
                int succ = 0;
                int fail = 0;
                // Each id is updated on its own, so one failure does not stop the rest. A parse
                // error and a false result both count as failures, and a duplicate id is processed
                // and counted twice.
                foreach(string caseID in idArray) {
                    try {
                        bool rblCR = productService.UpdateRenewIntention(int.Parse(caseID), expectRenewIntention);
                        if(!rblCR) {
                            fail++;
                        }
                        else {
                            succ++;
                        }
                    }
                    catch(Exception) {
                        fail++;
                    }
                }

                // For example, for ids "3,5,x", where card 3 updates, card 5 returns false and x
                // fails to parse, the summary reports 3 selected, 1 succeeded and 2 failed. This
                // text is returned as is, not through CreateServerActResult.
                result = "操作完毕！共选中 " + idArray.Length.ToString() + " 条记录，更新成功 " + succ.ToString() + " 条，失败 "
                    + fail.ToString() + " 条！";
                return;

            }
            #endregion

        }
        #endregion

        #region 导出Excel
        protected void lbnExportToExcel_Click(object sender, EventArgs e) {

            //排序赋值
            string strOrderBy = this.OrderBy;

            // The export reads every matching row, not just the current page, with the same
            // condition and order as the list.
            DataTable dt = productService.GetDataList(this.SqlCondition, strOrderBy);
            DataTable dtExport = new DataTable();
            dtExport.TableName = "服务卡列表";
            List<DataColumn> arrColumn = new List<DataColumn>{ new DataColumn { ColumnName = "RID", Caption = "服务卡ID" },
                    new DataColumn { ColumnName = "MemberID", Caption = "会员ID" }, new DataColumn { ColumnName = "CardNo", Caption = "会员卡号" },
                    new DataColumn { ColumnName = "Name", Caption = "会员姓名" }, new DataColumn { ColumnName = "MobileNo", Caption = "手机号" },
                    new DataColumn { ColumnName = "Item_Name", Caption = "商品名称" }, new DataColumn { ColumnName = "UID", Caption = "商品唯一识别码" },
                    new DataColumn { ColumnName = "Service_BeginDate", Caption = "服务期-起始日期" }, new DataColumn { ColumnName = "Service_EndDate", Caption = "服务期-截止日期" },
                    new DataColumn { ColumnName = "Service_Desc", Caption = "服务说明" }, new DataColumn{ ColumnName = "Register_Date", Caption = "服务卡创建日期" },
                    new DataColumn { ColumnName = "Operator_Name", Caption = "创建人" }, new DataColumn { ColumnName = "Shop_Name", Caption = "创建门店" },
                    new DataColumn { ColumnName = "Renew_Times", Caption = "续期次数" }
            };
            //正式构建导出数据
            foreach(DataColumn dc in arrColumn) {
                // The template columns set no DataType, so each copy gets the DataColumn default
                // of string. Every exported value is stored as text.
                DataColumn tdc = new DataColumn();
                tdc.ColumnName = dc.ColumnName;
                tdc.DataType = dc.DataType;
                tdc.Caption = dc.Caption;
                dtExport.Columns.Add(tdc);
            }
            foreach(DataRow dr in dt.Rows) {
                DataRow newRow = dtExport.NewRow();
                foreach(DataColumn dc in dtExport.Columns) {
                        // Values are copied by column name, so the source rows must contain all 14
                        // listed columns, or the indexer throws.
                        newRow[dc.ColumnName] = dr[dc.ColumnName];
                }
                dtExport.Rows.Add(newRow);
            }
            List<DataTable> dataTables = new List<DataTable>(); //表名列表，要与导出的数据一一对应。
            //添加表1到表名列表，此表将被存放在ExcelData数据集的第0表。
            dataTables.Add(dtExport);

            //导出
            ExcelHelper.ExportToExcel_AspNet(dtExport.TableName, dataTables, ""); //可支持添加多个表名做为参数，以用于实现导出多表的情况。
        }
        #endregion

        #region btnSearch按钮
        /// <summary>
        /// 按钮：查询
        /// </summary>
        public void btnSearch_Click(System.Object sender, System.EventArgs e) {
            // The search button only builds a URL. All filtering happens in Page_Load on the
            // redirected request.
            string status = this.ddlStatus.SelectedValue;
            //文本框是否为空，如果为空要考虑提示文本内容和为更改字体颜色
            string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
            string searchType = "1";
            string dateRule = this.ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();
            string expireDateRule = this.ddlServiceExpireDate.SelectedValue;
            string expireBeginDate = this.txtServiceExpireBeginDate.Text.Trim();
            string expireEndDate = this.txtServiceExpireEndDate.Text.Trim();

            //挊装URL（这里比较关键首页带的参数要全来源于页面查询控件）
            string redirectQueryString = "status=" + status + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField
                + "&seachtype=" + searchType + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule
                + "&expiredaterule=" + expireDateRule + "&expirebegindate=" + expireBeginDate + "&expireenddate=" + expireEndDate
                + "&issearch=1";

            //***
            if(!string.IsNullOrEmpty(Request.QueryString["pagesize"])) {
                // An explicit page size from the current URL is carried over, so it survives a new
                // search.
                redirectQueryString = redirectQueryString + "&pagesize=" + Request.QueryString["pagesize"];
            }

            //开始导向
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + redirectQueryString, true);
        }
        #endregion

        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e) {
            // Changing the status dropdown runs the same redirect as pressing the search button.
            btnSearch_Click(sender, e);
        }

        #region 服务卡状态列表
        //**********************************************************************************
        /// <summary>
        /// 在列表框中加载服务卡状态
        /// </summary>
        public void LoadStatusItems() {
            // The first item has an empty value and acts as the "any status" choice. An empty
            // status in the query string then gives -1 in Page_Load and no filter.
            this.ddlStatus.Items.Add(new ListItem("服务卡状态", ""));
            Array arr = System.Enum.GetValues(typeof(PRINENOR.Modules.Membershop.Core.Enums.MemberService.ProductService.Status));
            ListItem li;
            // Item values are the enum integers as decimal text, the same form that Page_Load
            // looks up with FindByValue.
            foreach(int myitem in arr) {
                li = new ListItem(PRINENOR.Modules.Membershop.Core.Enums.MemberService.ProductServiceConverter.StatusConverter.Convert_Value_ToText(myitem.ToString()), myitem.ToString());
                this.ddlStatus.Items.Add(li);
            }
        }
        #endregion

        #region ShowCXIcon 服务卡状态变更的图标显示
        /// <summary>
        /// 服务卡状态变更的图标显示
        /// </summary>
        protected string ShowCXIcon(string key, string bizNo, string status) {
            // Invalid rows get no icon. Every other row gets a link that passes key and bizNo
            // unescaped into the client scx call, which the CX action then serves.
            if(status == ((int)PRINENOR.Modules.Membershop.Core.Enums.MemberService.ProductService.Status.Invalid).ToString("d")) {
                return "";
            }
            else {
                return "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\"><img src=\"/admin/icons/undo.png\" alt=\"作废\"/></a>";
            }
        }
        #endregion

        #region RpMainData 固定属性
        //**********************************************************************************
        protected override Repeater RpMainData {
            get {
                // The base pager reaches the list repeater through this property.
                return this.rpMain;
            }
        }
        #endregion
    }
}
