/*
 * Lists the current shop's point-card deduction bills with paging, filters, totals, Excel export
 * and cancellation. The search button redirects with the filters in the query string. The first
 * GET rebuilds SqlCondition from that query string, counts the matching bills and stores their
 * totals in ViewState. Paging through Act("PageTo") and the export then read SqlCondition.
 * Act("CX") cancels a single bill through ConsumeCharge.CXBill.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Enums;
using static PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
namespace PRINENOR.Modules.ObneVel.consume
{
    /// <summary>
    /// 收银记录：分页
    /// </summary>
    public class pointcard_chargebook_editlist : BasePage_EditList_Pager_NoFresh
    {
        #region Interface
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.DropDownList ddlDayAccountFlag;
        protected PRINENOR.Controls.TextBox txtDayAccountID;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        protected System.Web.UI.WebControls.DropDownList ddlCXReason;
        protected System.Web.UI.WebControls.CheckBox ckbNotify;
        /// <summary>
        /// Kept in ViewState so the totals computed on first load last across postbacks.
        /// Convert.ToDecimal turns a missing entry into 0.
        /// </summary>
        protected decimal TotalCosts
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalCosts"]);
            }
            set
            {
                ViewState["TotalCosts"] = value;
            }
        }
        protected decimal TotalDiscounts
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalDiscounts"]);
            }
            set
            {
                ViewState["TotalDiscounts"] = value;
            }
        }
        protected decimal TotalCharges
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalCharges"]);
            }
            set
            {
                ViewState["TotalCharges"] = value;
            }
        }
        protected decimal TotalPayAmount
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalPayAmount"]);
            }
            set
            {
                ViewState["TotalPayAmount"] = value;
            }
        } 
        #endregion

        /// <summary>
        /// A single ChargeMaster serves the count, the totals, the paged list and the export.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.Business.Consume.ChargeMaster chargeBook = new PRINENOR.Modules.ObneVel.Core.Business.Consume.ChargeMaster();

        #region 页面初始化
        /// <summary>
        /// 加载时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // The filter is built only on the first request; paging and export later read
            // SqlCondition rather than the query string.
            if (!this.Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // Every filter starts from the current shop and the point-card deduction business
                // type, and each further clause is appended with AND.
                SqlCondition = "Shop_Code='" + ShopCode + "' AND Charge_Biz_Type='" + ChargeBizType.PointCardConsumeCharge.ToString("d") + "'";

                //初始=》未搜索过
                if (Request.QueryString["issearch"] == null)
                {
                    //若URL未包含任何参数，则默认显示今日的流水账单
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    //此处只加上了时间条件，查询条件部分将会加上其他条件
                    SqlCondition = SqlCondition + " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    // With no issearch flag, for example when the page is opened directly, the
                    // list defaults to bills from today onward.
                    IfSearch = true;
                }
                else
                {
                    #region 解析查询条件
                    // Keyword and field are passed through
                    // SecurityHelper.FiltrateSqlInjectionCharacters; the keyword also has single
                    // quotes doubled below.
                    string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);

                    //关键字搜索
                    if (!string.IsNullOrEmpty(keyWords) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";

                        txtKeyWords.Text = keyWords;
                        string sqlKeyWords = keyWords.Replace("'", "''");

                        string fieldName = "";
                        // Field codes map to columns: 1 name, 2 card number, 3 operator, 4 bill
                        // number, 5 card name. Any other code throws, which is not caught in
                        // Page_Load.
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            if (searchField == "1")
                            {
                                fieldName = "[Name]";
                            }
                            else if (searchField == "2")
                            {
                                //卡号
                                fieldName = "CardNo";
                            }
                            else if (searchField == "3")
                            {
                                fieldName = "Operator_Name";
                            }
                            else if (searchField == "4")
                            {
                                fieldName = "BizNo";
                            }
                            else if (searchField == "5")
                            {
                                fieldName = "PointCard_Name";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + fieldName);
                            }
                        }
                        // For example, searchfield=2 with keyword A1 appends "AND CardNo LIKE
                        // '%A1%'" once the search type is applied.
                        SqlCondition = SqlCondition + " " + fieldName;

                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // Search type 1 means contains and 2 means equals; a missing type falls
                        // back to contains.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            //包含
                            if (searchType == "1")
                            {
                                SqlCondition = SqlCondition + " LIKE '%" + sqlKeyWords + "%'";
                            }
                            //等于
                            else if (searchType == "2")
                            {
                                SqlCondition = SqlCondition + " ='" + sqlKeyWords + "'";
                            }
                        }
                        else
                        {
                            SqlCondition = SqlCondition + " LIKE '%" + sqlKeyWords + "%'";
                        }
                        //设置搜索字段值
                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }
                        IfSearch = true;
                    }

                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is appended as text only after DataValidator.IsDateTime
                    // accepts it.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // An end date D becomes Operate_Date < D plus one day, so bills at any
                        // time on day D are included.
                        DateTime te = DateTime.Parse(endDate);
                        string theEndDateStr = te.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date<'" + theEndDateStr + "'";
                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }

                    // The date rule only restores the dropdown and adds no clause.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        //设置搜索字段值
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }

                    string dayAccountFlag = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountflag"]);
                    string dayAccountID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountid"]);

                    if (!string.IsNullOrEmpty(dayAccountFlag))
                    {
                        SqlCondition = SqlCondition + " AND Settle_Account_Flag='" + dayAccountFlag.Replace("'", "''") + "'";
                        IfSearch = true;

                        int settleAccountID;
                        // A settle-account ID narrows the filter only when the flag is
                        // SettleAccounted and the ID parses as an int.
                        if (!string.IsNullOrEmpty(dayAccountID) && int.TryParse(dayAccountID, out settleAccountID) && dayAccountFlag == PRINENOR.Modules.ObneVel.Core.Enums.OperatorSettleAccountFlag.SettleAccounted.ToString("d"))
                        {
                            SqlCondition = SqlCondition + " AND Settle_Account_ID=" + settleAccountID;
                            txtDayAccountID.Text = dayAccountID;
                        }

                        //设置搜索字段值
                        try
                        {
                            this.ddlDayAccountFlag.ClearSelection();
                            this.ddlDayAccountFlag.Items.FindByValue(dayAccountFlag).Selected = true;
                        }
                        catch { }
                    }
                    #endregion
                }

                // Count and totals use the same condition, so the totals cover every matching bill
                // rather than only the shown page.
                RdCnt = chargeBook.GetDataListCnt(SqlCondition);

                decimal costs = 0.0M;
                decimal discounts = 0.0M;
                decimal charges = 0.0M;
                decimal payAmount = 0.0M;

                chargeBook.GetTotalCharges(SqlCondition, out costs, out discounts, out charges, out payAmount);
                this.TotalCosts = costs;
                this.TotalDiscounts = discounts;
                this.TotalCharges = charges;
                this.TotalPayAmount = payAmount;
            }
        }
        #endregion

        #region 加载列表主数据
        /// <summary>
        /// 绑定收银记录
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL2000 Charge_ID is cast to int, so the ordering there is numeric.
                string sortExpression = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(Charge_ID as int) ASC" : "Charge_ID ASC";

                //当前已选中的记录集
                DataTable dt = chargeBook.GetDataList(currPage, PageSize, SqlCondition, sortExpression);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception e)
            {
                // result carries the message back to the caller, and the false return keeps Act
                // from rendering the repeater.
                result = "绑定数据时发生异常：" + e.Message;
                return false;
            }
        }
        #endregion

        #region 列表（增加修改）操作事件入口
        /// <summary>
        /// "PageTo" reloads the requested page and returns the repeater's rendered HTML in result.
        /// Every other action expects customArg as "ids$text", for example "15$wrong card", and
        /// "CX" cancels one bill with that text as the reason.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
            }
            else
            {
                string otherInfo = customArg.Split('$')[1];
                string idStr = customArg.Split('$')[0];
                if (idStr.Length == 0)
                {
                    // An empty id list ends the response with an ERROR text at once.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }

                string[] ids = idStr.Split(',');

                if (actName == "CX")
                {
                    // CXBill takes a single bill id, so a list such as "12,13" is refused.
                    if (ids.Length > 1)
                    {
                        result = CreateServerActResult("每次只能选中一项进行处理！", false);
                        return;
                    }

                    try
                    {
                        //撤单原因
                        string cxReason = "撤单原因：" + otherInfo;
                        string bizNo;
                        string errorMessage;
                        PRINENOR.Modules.ObneVel.Core.Business.Consume.ConsumeCharge charge = new PRINENOR.Modules.ObneVel.Core.Business.Consume.ConsumeCharge();
                        // idStr holds a single id here; the bill number from CXBill is passed into
                        // the success result.
                        if (charge.CXBill(int.Parse(idStr), EmployeeID, EmployeeName, ShopCode, cxReason, this.SystemConfig, out bizNo, out errorMessage))
                        {
                            result = CreateServerActResult("撤单成功！", true, bizNo);
                        }
                        else
                        {
                            result = CreateServerActResult("撤单失败：" + errorMessage, false);
                        }
                    }
                    catch (Exception e)
                    {
                        result = CreateServerActResult("撤单失败：" + e.Message, false);
                    }
                }
            }
        }
        #endregion

        #region 导出到Excel文件事件
        /// <summary>
        /// The export ignores paging and writes every bill that matches SqlCondition.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string sortexp = "Charge_ID ASC";
            //检索条件已经多出加入，所以此处可以直接采用
            DataTable wData = chargeBook.GetDataList(SqlCondition, sortexp);

            DataTable toExportTable = new DataTable();
            toExportTable.TableName = "计次卡划次收银记录";

            //列定义
            System.Collections.Generic.List<DataColumn> cols = new System.Collections.Generic.List<DataColumn>()
            {
                #region 插入所有的列定义
                new DataColumn(){ColumnName="BizNo",Caption="收银单号"},
                new DataColumn(){ColumnName="PayType_Desc",Caption="支付方式"},
                new DataColumn(){ColumnName="PointCard_Name",Caption="计次卡名称"},
                new DataColumn(){ColumnName="PointCard_ConsumeQuantity",Caption="划次数量"},
                new DataColumn(){ColumnName="Charges",Caption="折后金额"},
                new DataColumn(){ColumnName="Name",Caption="会员姓名"},
                new DataColumn(){ColumnName="CardNo",Caption="会员卡号"},
                new DataColumn(){ColumnName="Operate_Date",Caption="收银日期"},
                new DataColumn(){ColumnName="Remark",Caption="备注"},
				new DataColumn(){ColumnName="Operator_Name",Caption="操作员"},    
				new DataColumn(){ColumnName="Shop_Name",Caption="门店"}                                                  
                #endregion
            };
            // The definitions above set no DataType, so the copied columns default to
            // System.String.
            foreach (DataColumn col in cols)
			{
				DataColumn newCol= new DataColumn();
                newCol.ColumnName = col.ColumnName;
                newCol.DataType = col.DataType;
                newCol.Caption = col.Caption;
				toExportTable.Columns.Add(newCol);
            }

            //赋值
            DataRow dr = null;
            foreach (DataRow sourceRow in wData.Rows)
            {
                dr = toExportTable.NewRow();
                // Values are copied by column name, so each source row must have a column with
                // every listed name.
                foreach (DataColumn col in toExportTable.Columns)
                {
                    dr[col.ColumnName] = sourceRow[col.ColumnName];
                }
                toExportTable.Rows.Add(dr);
            }

            //导出
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(toExportTable.TableName, new System.Collections.Generic.List<DataTable>() { toExportTable }, "");
        }
        #endregion

        #region 按钮事件
        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // The tooltip placeholder text counts as an empty keyword.
            string keyWords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;

            //模糊搜索
            string searchType = "1";

            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            string dayAccountFlag = ddlDayAccountFlag.SelectedValue;
            string dayAccountID = txtDayAccountID.Text.Trim();

            // The day-account placeholder text is likewise treated as empty.
            if (txtDayAccountID.Text.Trim() == dayAccountID_ToolTip)
            {
                dayAccountID = "";
            }

            // issearch=1 makes the next GET take the query-string branch of Page_Load. Only the
            // keyword is URL-encoded here.
            string searchStr = "keywords=" + Server.UrlEncode(keyWords) + "&searchfield=" + searchField + "&seachtype=" + searchType + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&dayaccountflag=" + dayAccountFlag + "&dayaccountid=" + dayAccountID + "&issearch=1";
            // A page size given in the current URL is carried over to the new search URL.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                searchStr = searchStr + "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Passing true ends the current response right after the redirect.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + searchStr, true);
        }
        #endregion

        #region RpMainData
        /// <summary>
        /// Gives the base paging class the repeater that it binds and renders.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return myRepeater; }
        }
        #endregion
    }
}
