/*
 * Lists ordinary point-consume charge records in a paged grid, filtered by a SQL WHERE fragment
 * that is built once, on the first request. Page_Load builds SqlCondition either from defaults
 * (the current shop, from today) or from query-string parameters. It then stores the record count
 * in RdCnt and four summed amounts in ViewState. Later page requests come through Act with
 * "PageTo", which calls LoadMainData to fetch and bind that page with the same condition and then
 * renders the repeater as the result. btnSearch_Click runs no query itself; it redirects back with
 * the form values in the query string and issearch=1, so Page_Load rebuilds the filter.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using System.Data.SqlClient;
using System.Globalization;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using PRINENOR.Modules.ObneVel.Core.Business.SMS;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.FX.Core.Config;


using SystemInfo = PRINENOR.FX.Core.SystemInfo;
using Enums = PRINENOR.Modules.ObneVel.Core.Enums;
namespace PRINENOR.Modules.ObneVel.query
{
    /// <summary>
    /// 历史次卡划次收银记录列表页
    /// </summary>
    public partial class point_chargebook_list : BasePage_EditList_Pager_NoFresh
    {
        #region 增加二级结算使用

        /// <summary>
        /// 消费总金额
        /// </summary>
        protected decimal TotalCosts
        {
            // The totals live in ViewState so they survive postbacks, and Page_Load sets them once
            // on the first request.
            set { ViewState["TotalCosts"] = value; }
            get
            {
                // Convert.ToDecimal turns a null into 0, so reading a total before Page_Load has
                // stored it gives 0 instead of throwing.
                return Convert.ToDecimal(ViewState["TotalCosts"]);
            }
        }

        /// <summary>
        /// 折扣总金额
        /// </summary>
        protected decimal TotalDiscounts
        {
            set { ViewState["TotalDiscounts"] = value; }
            get
            {
                return Convert.ToDecimal(ViewState["TotalDiscounts"]);
            }
        }

        /// <summary>
        /// 实收总金额
        /// </summary>
        protected decimal TotalCharges
        {
            set { ViewState["TotalCharges"] = value; }
            get
            {
                return Convert.ToDecimal(ViewState["TotalCharges"]);
            }
        }

        /// <summary>
        /// 支付总金额
        /// </summary>
        protected decimal TotalPayAmount
        {
            set { ViewState["TotalPayAmount"] = value; }
            get
            {
                return Convert.ToDecimal(ViewState["TotalPayAmount"]);
            }
        }
        #endregion
        /// <summary>
        /// 计次卡收银记录业务类对象
        /// </summary>
        ChargeMaster chargeBook = new ChargeMaster();

        /// <summary>
        /// 页面加载事件方法
        /// </summary>
        /// <param name="sender">事件引发者</param>
        /// <param name="e">事件参数</param>
        private void Page_Load(object sender, EventArgs e)
        {
            // Only the first request builds the filter and totals; paging and actions arrive as
            // postbacks and reuse the SqlCondition, RdCnt and totals set here.
            if (!Page.IsPostBack)
            {
                //根据版本禁止选店
                if (SystemInfo.SoftInfo.SoftType == "1")
                {
                    // When SoftType is "1" the shop picker is locked, and the query-string branch
                    // below also ignores the shopCode parameter and uses the session's ShopCode
                    // instead.
                    this.txtShop.Enabled = false;
                    this.btnViewAllShop.Enabled = false;
                }

                SaveCurrentPageIndex(hfCurrPage);
                // IfSearch starts false and is set true by every branch that adds a filter. The
                // condition always begins with Charge_Biz_Type equal to the integer value of
                // NormalPointConsumeCharge, quoted as a string, and each later clause is appended
                // with a leading AND.
                IfSearch = false;

                //构造查询条件
                SqlCondition = "Charge_Biz_Type='" +
                    ((int)Enums.ConsumeCharge.ChargeBizType.NormalPointConsumeCharge).ToString("d") + "'";

                // Without issearch the page was opened directly, so it defaults to the current
                // shop and to records from today onward; with issearch it was reached through
                // btnSearch_Click's redirect.
                if (Request.QueryString["issearch"] == null)
                {
                    this.txtShop.Text = ShopName;
                    this.txtShop_hiddenValue.Value = ShopCode;

                    // The invariant yyyy-MM-dd format keeps the date literal independent of the
                    // server culture, and Operate_Date >= that day matches everything from the
                    // start of today.
                    this.txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The shop code sits inside quotes, so EscapeSqlLiteral doubles any quote in
                    // it; the date string is produced by the code above and is appended as it is.
                    SqlCondition += " AND Shop_Code='" + EscapeSqlLiteral(txtShop_hiddenValue.Value) + "' AND Operate_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    //Shop Code
                    string shopCode = SystemInfo.SoftInfo.SoftType == "1" ? this.ShopCode : SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopCode"]);
                    // An empty shop code adds no shop clause, so the results span every shop.
                    if (!string.IsNullOrEmpty(shopCode))
                    {
                        SqlCondition += " AND Shop_Code='" + EscapeSqlLiteral(shopCode) + "'";
                        IfSearch = true;

                        // The name lookup only fills the display box, and any failure is
                        // swallowed; the shop clause added above still applies even when no name
                        // can be shown.
                        try
                        {
                            string shopName = new PRINENOR.Modules.ObneVel.Core.
                                Business.Basic.ShopDict().GetEntity(shopCode).Shop_Name;
                            //绑定门店
                            if (!string.IsNullOrEmpty(shopName))
                            {
                                this.txtShop.Text = shopName;
                                this.txtShop_hiddenValue.Value = shopCode;
                            }
                        }
                        catch { }
                    }

                    //Key Words
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // Both a keyword and a search field are needed; if either is absent, no
                    // keyword clause is added.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";
                        txtKeyWords.Text = keywords;

                        string searchFieldName = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            if (searchField == "1")
                            {
                                //会员姓名
                                searchFieldName = "[Name]";
                            }
                            else if (searchField == "2")
                            {
                                //会员卡号
                                searchFieldName = "CardNo";
                            }
                            else if (searchField == "3")
                            {
                                //操作员
                                searchFieldName = "Operator_Name";
                            }
                            else if (searchField == "4")
                            {
                                //单据号
                                searchFieldName = "BizNo";
                            }
                            else
                            {
                                // Any searchfield other than 1 to 4 throws, which ends the first
                                // load with an error rather than leaving a dangling " AND" in the
                                // condition.
                                throw new Exception("未知的searchField:" + searchFieldName);
                            }
                        }

                        // Example: searchfield=2 with keyword A'1 and no searchtype appends AND
                        // CardNo LIKE '%A''1%', with the quote doubled by EscapeSqlLiteral.
                        SqlCondition += " " + searchFieldName;

                        //搜索方式
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // searchtype 1 matches the keyword anywhere in the column, 2 requires the
                        // whole value to match, and when searchtype is absent the anywhere match
                        // is used.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                            {
                                //模糊搜索
                                SqlCondition += " LIKE '%" + EscapeSqlLiteral(keywords) + "%'";
                            }
                            else if (searchType == "2")
                            {
                                //精确搜索
                                SqlCondition += " ='" + EscapeSqlLiteral(keywords) + "'";
                            }
                        }
                        else
                        {
                            //默认模糊搜索
                            SqlCondition += " LIKE '%" + EscapeSqlLiteral(keywords) + "%'";
                        }

                        //绑定显示
                        try
                        {
                            ddlSearchField.ClearSelection();
                            // FindByValue returns null when no item has the value, so the
                            // NullReferenceException is caught and the list is left with nothing
                            // selected.
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        IfSearch = true;
                    }

                    //Begin Date
                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is appended only after IsDateTime accepts it, and it is
                    // echoed back into the text box.
                    if (!string.IsNullOrEmpty(beginDate) && PRINENOR.Utils.DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }

                    //End Date
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && PRINENOR.Utils.DataValidator.IsDateTime(endDate))
                    {
                        DateTime dtEndDate = DateTime.Parse(endDate);
                        // The upper bound is exclusive and falls on the following day, so records
                        // at any time on the end day still match: an end date D becomes
                        // Operate_Date < D+1.
                        string dayAfterEndText = (dtEndDate.AddDays(1)).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        SqlCondition += " AND Operate_Date<'" + dayAfterEndText + "'";
                        this.txtEndDate.Text = endDate;
                        IfSearch = true;
                    }

                    //Date Rule
                    string dateRule = context.GetStringFromQueryString("daterule");
                    // The date rule only restores the dropdown selection; it adds nothing to
                    // SqlCondition.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        //绑定显示
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }

                    //日结标志
                    string dayAccountFlag = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountflag"]);
                    //日结ID
                    string dayAccountID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountid"]);
                    // The settle flag filters on its own. The settle ID is added only when the
                    // flag equals SettleAccounted and the ID parses as an integer, and it is
                    // appended unquoted because it is numeric.
                    if (!string.IsNullOrEmpty(dayAccountFlag))
                    {
                        SqlCondition += " AND Settle_Account_Flag='" + EscapeSqlLiteral(dayAccountFlag) + "'";
                        IfSearch = true;

                        if (!string.IsNullOrEmpty(dayAccountID))
                        {
                            int dayAccountIDValue;
                            if (dayAccountFlag == ((int)Enums.OperatorSettleAccountFlag.SettleAccounted).ToString("d")
                                && int.TryParse(dayAccountID, out dayAccountIDValue))
                            {
                                SqlCondition += " AND Settle_Account_ID=" + dayAccountIDValue;
                                this.txtDayAccountID.Text = dayAccountID;
                            }
                        }

                        //绑定显示
                        try
                        {
                            ddlDayAccountFlag.ClearSelection();
                            ddlDayAccountFlag.Items.FindByValue(dayAccountFlag).Selected = true;
                        }
                        catch { }
                    }
                }

                //记录总数
                RdCnt = chargeBook.GetDataListCnt(SqlCondition);

                //获取总计金额
                decimal totalCosts = 0.0M;
                decimal totalDiscounts = 0.0M;
                decimal totalCharges = 0.0M;
                decimal totalPayAmount = 0.0M;

                // The count and all four totals use the same final SqlCondition, so they describe
                // the whole filtered set and not only the page shown; later pages reuse these
                // values.
                this.chargeBook.GetTotalCharges(SqlCondition, out totalCosts, out totalDiscounts, out totalCharges, out totalPayAmount);

                TotalCosts = totalCosts;
                TotalDiscounts = totalDiscounts;
                TotalCharges = totalCharges;
                TotalPayAmount = totalPayAmount;
            }
        }

        /// <summary>
        /// 加载列表页数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            // On SQL Server 2000 the key is cast to int, so 9 sorts before 10, where a text
            // comparison would put 10 first. Any exception from fetching or binding becomes an
            // error message in result, and the method returns false.
            try
            {
                //按主键升序排序，主键为字符型数字时需要强行转换为整数形进行比较
                string sortStr = (DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(Charge_ID as int) ASC" : "Charge_ID ASC");

                DataTable tblData = chargeBook.GetDataList(currPage, PageSize, SqlCondition, sortStr);

                // BindDataAndPager binds this page's rows to the repeater, which Act then renders
                // into result.
                BindDataAndPager(currPage, tblData);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 页面动作处理
        /// </summary>
        /// <param name="actName">动作名称</param>
        /// <param name="customArg">自定义参数</param>
        /// <param name="pageIndex">当前所在页</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // If LoadMainData fails, result already holds its error text, so the early return
            // sends that text instead of HTML.
            if (actName == "PageTo")
            {
                //跳转到指定页
                int currPage = int.Parse(pageIndex);

                if (!LoadMainData(currPage))
                    return;

                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }
            else
            {
                // customArg is expected in the form ids$rowKey, with comma-separated ids; without
                // a '$', the [1] index throws IndexOutOfRangeException.
                string rowKey = customArg.Split('$')[1];
                string ids = customArg.Split('$')[0];

                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    // Response.End stops the request here, so an empty id list never reaches the
                    // action handling below.
                    Response.End();
                }

                string[] arr_ids = ids.Split(',');

                string errorMsg = string.Empty;

                //撤单
                if (actName == "CX")
                {
                    // CX accepts one selected record only; more than one is answered with a
                    // failure result.
                    if (arr_ids.Length > 1)
                    {
                        result = CreateServerActResult("每次只能选中一项进行处理！", false);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 查询按钮单击事件方法
        /// </summary>
        /// <param name="sender">事件引发者</param>
        /// <param name="e">事件参数</param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            //shopCode + keywords + searchField + searchType
            //+ beginDate + endDate + daterule + dayAccountFlag + dayAccountID
            string shopCode = this.txtShop_hiddenValue.Value;
            // Text that equals the tooltip is placeholder text, so it is sent as an empty keyword.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string searchType = "1";//目前为模糊查询
            string daterule = ddlDateRule.SelectedValue;

            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();
            string dayAccountFlag = ddlDayAccountFlag.SelectedValue;
            string dayAccountID = (this.txtDayAccountID.Text.Trim() == dayAccountID_ToolTip) ? "" : this.txtDayAccountID.Text.Trim();

            // issearch=1 makes Page_Load take its query-string branch after the redirect, so the
            // filter is rebuilt from these values; the keyword is URL-encoded because it is free
            // text.
            string extraParam = "shopCode=" + shopCode
                + "&keywords=" + Server.UrlEncode(keywords)
                + "&searchfield=" + searchField
                + "&seachtype=" + searchType
                + "&begindate=" + beginDate
                + "&enddate=" + endDate
                + "&daterule=" + daterule
                + "&dayaccountflag=" + dayAccountFlag
                + "&dayaccountid=" + dayAccountID
                + "&issearch=1";

            // A pagesize already present in the URL is carried over, so the new search keeps the
            // chosen page size.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                extraParam += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Passing true ends the current response, so nothing after the redirect runs in this
            // request.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + extraParam
                , true);
        }

        /// <summary>
        /// 显示撤单图标的HTML代码
        /// </summary>
        /// <param name="key">单据ID</param>
        ///<param name="bizNo">单据号</param>
        ///<param name="billStatus">单据状态</param>
        ///<param name="billType">单据类型</param>
        /// <returns>插件的HTML代码</returns>
        protected string ShowCXIcon(string key, string bizNo, string billStatus, string billType)
        {
            // No undo link is shown for a NormalBill type or for a bill already Canceled; both
            // checks compare the enum's integer value in text form.
            if (billType == ((int)Enums.BillType.NormalBill).ToString("d")
                || billStatus == ((int)Enums.BillStatus.Canceled).ToString("d"))
                return "";

            // Otherwise the link calls the client-side scx function with the bill ID and bill
            // number as quoted arguments.
            return "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\">" +
                "<img src=\"/admin/icons/undo.png\" alt=\"撤单\"/></a>";
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubling each single quote keeps a value inside a SQL string literal, so a'b becomes
            // a''b; null is returned unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        #region BaseClass Overrides Properties & Methods

        protected override Repeater RpMainData
        {
            // Supplies myRepeater to the base page as its main data repeater.
            get { return myRepeater; }
        }

        #endregion
    }
}
