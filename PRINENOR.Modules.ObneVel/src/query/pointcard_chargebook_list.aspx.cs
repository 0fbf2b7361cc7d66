/*
 * Lists point-card consume charge records in a paged grid, filtered by a SQL WHERE fragment built
 * once on the first request; it can also cancel one record and export the filtered records to
 * Excel. Page_Load builds SqlCondition from defaults or from query-string parameters, then stores
 * the count in RdCnt and four summed amounts in ViewState. Later requests go through Act: "PageTo"
 * loads and renders one page through LoadMainData, and "CX" cancels a bill through
 * ConsumeCharge.CXBill. btnSearch_Click redirects back with the form values and issearch=1 so the
 * filter is rebuilt, and lbnExportToExcel_Click reuses the same condition without paging.
 */
using System;
using System.Collections.Generic;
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
    /// 历史计次卡划次收银记录列表页
    /// </summary>
    public partial class pointcard_chargebook_list : BasePage_EditList_Pager_NoFresh
    {
        #region 增加二级结算使用

        /// <summary>
        /// 消费总金额
        /// </summary>
        protected decimal TotalCosts
        {
            // Kept in ViewState so the value outlives the first request, which is the only one
            // that sets it.
            set { ViewState["TotalCosts"] = value; }
            get
            {
                // A value never stored reads as 0, because Convert.ToDecimal maps null to 0.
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
            // The filter, count and totals are built only when the page is first opened; postbacks
            // for paging, cancelling or export reuse them.
            if (!Page.IsPostBack)
            {
                //根据版本禁止选店
                if (SystemInfo.SoftInfo.SoftType == PRINENOR.BizComponents.CommonEntities.Enums.SoftType.SingleShop ||
                    SystemInfo.SoftInfo.SoftType == PRINENOR.BizComponents.CommonEntities.Enums.SoftType.SingleShop)
                {
                    // In a SingleShop installation the shop box and the view-all-shops button are
                    // disabled, though a shopCode in the query string is still applied below.
                    this.txtShop.Enabled = false;
                    this.btnViewAllShop.Enabled = false;
                }

                SaveCurrentPageIndex(hfCurrPage);
                // The base condition pins Charge_Biz_Type to the integer text of
                // PointCardConsumeCharge; every clause after it is appended with a leading AND,
                // and IfSearch turns true once any filter is added.
                IfSearch = false;

                //构造查询条件
                SqlCondition = "Charge_Biz_Type='" +
                    ((int)Enums.ConsumeCharge.ChargeBizType.PointCardConsumeCharge).ToString("d") + "'";

                // Opened directly, without issearch, the page shows the current shop from the
                // start of today; after a search redirect it reads each filter from the query
                // string.
                if (Request.QueryString["issearch"] == null)
                {
                    this.txtShop.Text = ShopName;
                    this.txtShop_hiddenValue.Value = ShopCode;

                    this.txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The shop code is quote-escaped because it sits inside a string literal; the
                    // date text comes from the fixed invariant format above.
                    SqlCondition += " AND Shop_Code='" + EscapeSqlLiteral(txtShop_hiddenValue.Value) + "' AND Operate_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    //Shop Code
                    string shopCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopCode"]);
                    // With no shop code in the URL, no shop clause is added and every shop is
                    // included.
                    if (!string.IsNullOrEmpty(shopCode))
                    {
                        SqlCondition += " AND Shop_Code='" + EscapeSqlLiteral(shopCode) + "'";
                        IfSearch = true;

                        // A failed shop-name lookup is ignored; it only affects the display box,
                        // not the shop clause already appended.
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
                    // A keyword clause needs both a keyword and a search field; with either one
                    // absent, no clause is added.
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
                            else if (searchField == "5")
                            {
                                // 计次卡名称
                                searchFieldName = "PointCard_Name";
                            }
                            else
                            {
                                // An unknown searchfield (anything but 1 to 5) throws, so the
                                // trailing " AND" never reaches the query.
                                throw new Exception("未知的searchField:" + searchFieldName);
                            }
                        }

                        // Example: searchfield=5 with keyword Gym and no searchtype gives AND
                        // PointCard_Name LIKE '%Gym%'.
                        SqlCondition += " " + searchFieldName;

                        //搜索方式
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // A searchtype of 2 asks for an exact match and 1 for a substring match;
                        // with no searchtype, the substring form is the default.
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
                            // When no item has this value, FindByValue returns null; the exception
                            // is caught and the dropdown is left cleared.
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        IfSearch = true;
                    }

                    //Begin Date
                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is used only if IsDateTime accepts it, and it is restored
                    // into its text box.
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
                        // Moving the bound to the next day and using < keeps every time on the end
                        // day: an end date D filters Operate_Date < D+1.
                        string dayAfterEndText = (dtEndDate.AddDays(1)).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        SqlCondition += " AND Operate_Date<'" + dayAfterEndText + "'";
                        this.txtEndDate.Text = endDate;
                        IfSearch = true;
                    }

                    //Date Rule
                    string dateRule = context.GetStringFromQueryString("daterule");
                    // The date rule is only echoed into its dropdown and does not change the
                    // condition.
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
                }

                //记录总数
                RdCnt = chargeBook.GetDataListCnt(SqlCondition);

                //获取总计金额
                decimal totalCosts = 0.0M;
                decimal totalDiscounts = 0.0M;
                decimal totalCharges = 0.0M;
                decimal totalPayAmount = 0.0M;

                // The totals are taken over the full filtered set with the same condition as
                // RdCnt, not over the current page, and are then kept in ViewState.
                this.chargeBook.GetTotalCharges(SqlCondition, out totalCosts, out totalDiscounts,
                    out totalCharges, out totalPayAmount);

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
            // SQL Server 2000 sorts by the key cast to int, so 9 precedes 10, where a text
            // comparison would put 10 first; a failure in fetching or binding is returned as false
            // with the message in result.
            try
            {
                //按主键升序排序，主键为字符型数字时需要强行转换为整数形进行比较
                string sortStr = (DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(Charge_ID as int) ASC" : "Charge_ID ASC");

                DataTable tblData = chargeBook.GetDataList(currPage, PageSize, SqlCondition, sortStr);

                // The page's rows are bound to the repeater here; Act renders the repeater
                // afterwards.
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
            // On failure LoadMainData has already put its error text in result, which is sent back
            // unchanged.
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
                // customArg is read as ids$rowKey; a value without '$' makes the [1] index throw
                // IndexOutOfRangeException.
                string rowKey = customArg.Split('$')[1];
                string ids = customArg.Split('$')[0];

                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    // Response.End ends the request, so no action below runs with an empty id
                    // list.
                    Response.End();
                }

                string[] arr_ids = ids.Split(',');

                string errorMsg = string.Empty;

                //撤单
                if (actName == "CX")
                {
                    // Cancelling works on one record at a time, so selecting several is answered
                    // with a failure result.
                    if (arr_ids.Length > 1)
                    {
                        result = CreateServerActResult("每次只能选中一项进行处理！", false);
                        return;
                    }

                    //撤单
                    try
                    {
                        // The reason is taken from the posted ddlCXReason field and prefixed with
                        // a fixed label.
                        string cxReason = "撤单原因：" + Request.Form["ddlCXReason"];

                        string newChargeID;
                        // CXBill gets the single id parsed as an int, plus the operator's ID and
                        // name, the shop, the reason and the system config. It returns whether the
                        // cancel succeeded and outputs a new charge ID and bill number, which this
                        // page does not show.
                        string newBizNo;

                        //这里说明一下：提供操作人ID和操作人姓名
                        if (new PRINENOR.Modules.ObneVel.Core.Business.Consume.ConsumeCharge().CXBill(int.Parse(ids),
                            this.EmployeeID, this.EmployeeName, this.ShopCode, cxReason,
                            this.SystemConfig, out newChargeID, out newBizNo))
                        {
                            result = CreateServerActResult("撤单成功！", true);
                        }
                        else
                        {
                            result = CreateServerActResult("撤单失败：" + errorMsg, false);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception, including a non-numeric id failing int.Parse, becomes a
                        // failure result carrying its message.
                        result = CreateServerActResult("撤单失败：" + ex.Message, false);
                    }
                }
            }
        }

        #region 导出Excel
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //按主键升序排序
            string mySortStr = "Charge_ID ASC";

            // The unpaged GetDataList call uses the current SqlCondition, so the export covers
            // every matching record, sorted by Charge_ID without the SQL Server 2000 cast used for
            // paging.
            DataTable dtSource = chargeBook.GetDataList(SqlCondition, mySortStr);

            DataTable dt = new DataTable();
            dt.TableName = "计次卡划次收银记录";

            // This list fixes which columns are exported, in what order and under which captions;
            // each ColumnName must exist in the source table.
            List<DataColumn> listCol = new List<DataColumn>()
			{
                new DataColumn(){ColumnName="BizNo", Caption="收银单号"},
                new DataColumn(){ColumnName="PayType_Desc", Caption="支付方式"},
                new DataColumn(){ColumnName="PointCard_Name", Caption="计次卡名称"},
                new DataColumn(){ColumnName="PointCard_ConsumeQuantity", Caption="划次数量"},
                new DataColumn(){ColumnName="Charges", Caption="折后金额"},
                new DataColumn(){ColumnName="Name", Caption="会员姓名"},
                new DataColumn(){ColumnName="CardNo", Caption="会员卡号"},
                new DataColumn(){ColumnName="Operate_Date", Caption="收银日期"},
                new DataColumn(){ColumnName="Remark", Caption="备注"},
                new DataColumn(){ColumnName="Operator_Name", Caption="操作员"},
                new DataColumn(){ColumnName="Shop_Name", Caption="门店"},
			};

            foreach (DataColumn dc in listCol)
            {
                DataColumn colTarget = new DataColumn();
                colTarget.ColumnName = dc.ColumnName;
                // A DataColumn created without a type defaults to string, and that default is what
                // gets copied, so every exported column is typed string.
                colTarget.DataType = dc.DataType;
                colTarget.Caption = dc.Caption;

                dt.Columns.Add(colTarget);
            }

            // Values are copied by column name; a name absent from the source makes the row
            // indexer throw ArgumentException.
            foreach (DataRow drSource in dtSource.Rows)
            {
                DataRow drTarget = dt.NewRow();

                foreach (DataColumn dcTarget in dt.Columns)
                {
                    drTarget[dcTarget.ColumnName] = drSource[dcTarget.ColumnName];
                }

                dt.Rows.Add(drTarget);
            }


            List<DataTable> dts = new List<DataTable>();
            dts.Add(dt);
            // The table name becomes the export name, and ExcelHelper receives the list holding
            // this single table.
            ExcelHelper.ExportToExcel_AspNet(dt.TableName, dts, "");
        }
        #endregion

        /// <summary>
        /// 查询按钮单击事件方法
        /// </summary>
        /// <param name="sender">事件引发者</param>
        /// <param name="e">事件参数</param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            //shopCode + keywords + searchField + searchType
            //+ beginDate + endDate + daterule
            string shopCode = this.txtShop_hiddenValue.Value;
            // Placeholder tooltip text in the keyword box is sent as an empty keyword.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string searchType = "1";//目前为模糊查询
            string daterule = ddlDateRule.SelectedValue;

            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();

            // issearch=1 routes Page_Load into its query-string branch after the redirect; the
            // free-text keyword is URL-encoded.
            string extraParam = "shopCode=" + shopCode
                + "&keywords=" + Server.UrlEncode(keywords)
                + "&searchfield=" + searchField
                + "&seachtype=" + searchType
                + "&begindate=" + beginDate
                + "&enddate=" + endDate
                + "&daterule=" + daterule
                + "&issearch=1";

            // An existing pagesize parameter is carried into the new URL so the page size is kept.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                extraParam += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // The true argument ends this response, so the search itself runs in the redirected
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
            // Bills of NormalBill type and bills already Canceled get no undo link; both enums are
            // compared as integer text.
            if (billType == ((int)Enums.BillType.NormalBill).ToString("d")
                || billStatus == ((int)Enums.BillStatus.Canceled).ToString("d"))
                return "";

            // The link passes the bill ID and bill number to the client-side scx function.
            return "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\">" +
                "<img src=\"/admin/icons/undo.png\" alt=\"撤单\"/></a>";
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // A quote becomes two quotes, so a'b is written as a''b inside the SQL literal; null
            // passes through unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        #region BaseClass Overrides Properties & Methods

        protected override Repeater RpMainData
        {
            // Gives the base page myRepeater as the repeater it binds and pages.
            get { return myRepeater; }
        }

        #endregion
    }
}
