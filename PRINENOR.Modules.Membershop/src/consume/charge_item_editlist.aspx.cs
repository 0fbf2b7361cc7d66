/*
 * Lists the shop's consumed charge-item records with paging, filter-wide totals, per-shop
 * extension columns and Excel export. On the first GET, Page_Load loads the extension-column
 * metadata, fills the dropdowns and builds SqlCondition from the query string. If issearch is
 * absent, the filter instead defaults to records from today. It then counts the matching rows and
 * stores the filter-wide charge and discount sums in ViewState. Act binds one page with that
 * filter and returns the rendered repeater HTML. The search controls redirect back here with
 * issearch=1 and every criterion in the query string. The extension columns feed four places: the
 * search-field list, the list header, the cells of each row and the export columns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

using static PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge;
using static PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter;
namespace PRINENOR.Modules.Membershop.consume
{
    public partial class charge_item_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// consumeCharge supplies the extension-column metadata; chargeBook runs the count, totals
        /// and paged queries, all against the same SqlCondition string.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge consumeCharge = new PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge();
        private ChargeMaster chargeBook = new ChargeMaster();

        /// <summary>
        /// 消费总金额
        /// </summary>
        protected decimal TotalCharges
        {
            // Convert.ToDecimal(null) returns 0, so the total reads 0 until the first load has
            // stored a value.
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }

        /// <summary>
        /// 优惠总金额
        /// </summary>
        protected decimal TotalDiscountAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalDiscountAmount"]); }
            set { ViewState["TotalDiscountAmount"] = value; }
        }

        /// <summary>
        /// 系统应用模式
        /// </summary>
        protected string SystemApplyMode
        {
            // ToString is called on the stored value directly, so this must not be read before the
            // first load has set it.
            get { return ViewState["SystemApplyMode"].ToString(); }
            set { ViewState["SystemApplyMode"] = value; }
        }

        /// <summary>
        /// 消费项目扩展列
        /// </summary>
        public List<BizEntityExtendColumnInfo> extendColumns;

        /// <summary>
        /// Everything here runs only on the first GET; Act and the export handler later rely on the
        /// filter, order and totals set in this method.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // The extendColumns field is assigned only here. On postbacks it stays null, which
                // is why the row binding reads the cache and the export fetches the columns again.
                extendColumns = consumeCharge.GetChargeItemExtendColumns();
                // The cache entry is application-wide and uses a 20-minute sliding expiration, so
                // it stays alive while rows keep reading it and otherwise drops out after 20 idle
                // minutes.
                Page.Cache.Insert(
                    "CHARGE_ITEM_EXTENDCOLUMNS",
                    extendColumns,
                    null,
                    System.Web.Caching.Cache.NoAbsoluteExpiration,
                    System.TimeSpan.FromMinutes(20));

                // Stored in ViewState because the export runs on a postback, when this first-load
                // code doesn't run.
                this.SystemApplyMode = this.SystemConfig.BizConfigInfo.System_Apply_Mode;
                // The dropdowns are filled before the query-string parsing below, because
                // restoring a selection with FindByValue needs the items to exist already.
                this.LoadChargeBizTypeItems();
                this.LoadCustomerTypeItems();
                // This must run after extendColumns is assigned above, or the loop would hit a
                // null list.
                LoadExtendColumns();

                //保存当前页码
                this.SaveCurrentPageIndex(hfCurrPage);

                //设置查询条件
                this.IfSearch = false;
                // The shop clause always comes first; every later clause appends with a leading "
                // AND".
                this.SqlCondition = "Shop_Code='" + this.ShopCode + "'";

                //排序
                this.OrderBy = "RID DESC";

                // With no issearch flag the page shows records from today onward: the begin date
                // becomes today as yyyy-MM-dd in the invariant culture and is written both to the
                // filter and to the text box.
                if (Request.QueryString["issearch"] == null)
                {
                    //默认查询
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    //根据消费方式查询
                    int chargeBizType = context.GetIntFromQueryString("chargebiztype");
                    // -1 means the parameter is missing; the value is quoted as a string literal,
                    // so chargebiztype=2 appends " AND Charge_Biz_Type='2'".
                    if (chargeBizType != -1)
                    {
                        this.SqlCondition += " AND Charge_Biz_Type='" + chargeBizType + "'";
                        this.IfSearch = true;
                        try
                        {
                            ddlChargeBizType.ClearSelection();
                            // FindByValue returns null for a value not in the list; the empty
                            // catch swallows the resulting exception, which leaves the dropdown
                            // unselected while the filter clause still applies.
                            ddlChargeBizType.Items.FindByValue(chargeBizType.ToString()).Selected = true;
                        }
                        catch { }
                    }
                    //根据顾客类型查询
                    int customerType = context.GetIntFromQueryString("customertype");
                    if (customerType != -1)
                    {
                        // Same pattern as the charge type: the int is quoted, and the dropdown
                        // selection is restored as best it can be.
                        this.SqlCondition += " AND Customer_Type='" + customerType + "'";
                        this.IfSearch = true;
                        try
                        {
                            ddlCustomerType.ClearSelection();
                            ddlCustomerType.Items.FindByValue(customerType.ToString()).Selected = true;
                        }
                        catch { }
                    }

                    //关键词
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    //查询所属字段
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword clause is added only when both the keyword and the field code are
                    // present; one without the other is ignored.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        this.SqlCondition += " AND";
                        txtKeyWords.Text = keywords;

                        string strField = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Numeric codes 1 to 10 map to fixed column names. A name starting
                            // with "ex_" is accepted only if it matches a loaded extension column,
                            // compared case-insensitively. Anything else throws, which fails the
                            // whole request. For example, searchfield=2 with keywords "tea"
                            // appends " AND Item_Name LIKE '%tea%'".
                            if (searchField == "1")
                                strField = "Item_Code";
                            else if (searchField == "2")
                                strField = "Item_Name";
                            else if (searchField == "3")
                                strField = "[Name]";
                            else if (searchField == "4")
                                strField = "CardNo";
                            else if (searchField == "5")
                                strField = "Operator_Name";
                            else if (searchField == "6")
                                strField = "BizNo";
                            else if (searchField == "7")
                                strField = "Waiter_Code";
                            else if (searchField == "8")
                                strField = "Waiter_Name";
                            else if (searchField == "9")
                                strField = "Merchant_Code";
                            else if (searchField == "10")
                                strField = "Merchant_Name";
                            else if (searchField.ToLower().StartsWith("ex_") && this.extendColumns.Exists(p => p.Col_Name.ToLower() == searchField.ToLower()))
                                strField = searchField;
                            else
                                throw new Exception("未知的searchField:" + searchField);
                        }
                        // Appends only the column name; the comparison that follows depends on
                        // whether the field is an extension column and on its data type.
                        this.SqlCondition += " " + strField;
                        //过滤扩展字段
                        if (searchField.ToLower().StartsWith("ex_"))
                        {
                            string dataType = "";
                            List<BizEntityExtendColumnInfo> myextendColumns = this.extendColumns;
                            // The matching extension column decides the comparison through its
                            // Col_DataType code; if no column matches, dataType stays empty and
                            // the fallback LIKE is used.
                            BizEntityExtendColumnInfo myExtendCol = myextendColumns.Find(p => p.Col_Name.ToLower() == searchField.ToLower());
                            if (myExtendCol != null)
                            {
                                dataType = myExtendCol.Col_DataType;
                            }
                            // Type codes 1 and 5 get a substring LIKE, 4 an equality against a
                            // validated date, and 2 and 3 an unquoted numeric equality; every
                            // other code falls back to LIKE.
                            if (dataType == "1" || dataType == "5")
                            {
                                this.SqlCondition += " LIKE '%" + EscapeSqlLiteral(keywords) + "%'";
                            }
                            else if (dataType == "4")
                            {
                                if (!DataValidator.IsDateTime(keywords))
                                {
                                    // An invalid value ends the response with plain message text
                                    // in place of the page.
                                    Response.Write("查询条件不是有效的日期格式！");
                                    Response.End();
                                }
                                else
                                {
                                    this.SqlCondition += "='" + EscapeSqlLiteral(keywords) + "'";
                                }
                            }
                            else if (dataType == "2" || dataType == "3")
                            {
                                decimal numericKeywords;
                                // Parsing uses NumberStyles.Number with the invariant culture, so
                                // "1,200.50" becomes 1200.50 and is written as "=1200.50" without
                                // quotes.
                                if (!decimal.TryParse(keywords, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out numericKeywords))
                                {
                                    Response.Write("查询条件不是有效的数字格式！");
                                    Response.End();
                                }
                                else
                                {
                                    this.SqlCondition += "=" + numericKeywords.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }
                            else
                            {
                                this.SqlCondition += " LIKE '%" + EscapeSqlLiteral(keywords) + "%'";
                            }
                        }
                        else
                        {
                            this.SqlCondition += " LIKE '%" + EscapeSqlLiteral(keywords) + "%'";
                        }

                        try
                        {
                            // The selection is restored by field code, so extension columns added
                            // by LoadExtendColumns can be re-selected too.
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }
                        this.IfSearch = true;
                    }

                    //设置开始日期
                    string begindate = Request.QueryString["begindate"];
                    // The begin date is inclusive and is applied only if DataValidator accepts it;
                    // an invalid date is silently ignored.
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        this.SqlCondition += " AND Operate_Date>='" + EscapeSqlLiteral(begindate) + "'";
                        txtBeginDate.Text = begindate;
                        this.IfSearch = true;
                    }
                    //设置结束日期
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end date is made exclusive of the following midnight: an end date D
                        // becomes Operate_Date < D plus one day, so records at any time on day D
                        // still match.
                        DateTime endDay = DateTime.Parse(endDate);
                        string newEndDate = endDay.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Operate_Date<'" + newEndDate + "'";
                        txtEndDate.Text = endDate;
                        this.IfSearch = true;
                    }
                    //日期规则
                    string dateRule = context.GetStringFromQueryString("daterule");
                    // The date rule only restores the dropdown selection; it adds no clause to the
                    // filter.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                    //日结/工作日
                    string dayAccountFlag = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountflag"]);
                    string dayAccountID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountid"]);
                    if (!string.IsNullOrEmpty(dayAccountFlag))
                    {
                        // The flag is quoted into the filter, and the settle ID below is added
                        // only when the flag equals the numeric SettleAccounted value and the ID
                        // parses as an int.
                        this.SqlCondition += " AND Settle_Account_Flag='" + EscapeSqlLiteral(dayAccountFlag) + "'";
                        this.IfSearch = true;

                        int settleAccountID;
                        if (!string.IsNullOrEmpty(dayAccountID) && dayAccountFlag == ((int)OperatorSettleAccountFlag.SettleAccounted).ToString("d")
                            && int.TryParse(dayAccountID, out settleAccountID))
                        {
                            this.SqlCondition += " AND Settle_Account_ID=" + settleAccountID;
                            txtDayAccountID.Text = dayAccountID;
                        }

                        try
                        {
                            ddlDayAccountFlag.ClearSelection();
                            ddlDayAccountFlag.Items.FindByValue(dayAccountFlag).Selected = true;
                        }
                        catch { }
                    }
                    //排序
                    string orderBy = context.GetStringFromQueryString("orderby");
                    orderBy = SecurityHelper.FiltrateSqlInjectionCharacters(orderBy);
                    // The requested order is accepted only if it matches a value that exists in
                    // ddlOrderBy; the pipe is then replaced by a space, so "RID|ASC" becomes "RID
                    // ASC".
                    if (!string.IsNullOrEmpty(orderBy) && ddlOrderBy.Items.FindByValue(orderBy) != null)
                    {
                        this.OrderBy = orderBy.Replace("|", " ");
                        try
                        {
                            ddlOrderBy.ClearSelection();
                            ddlOrderBy.Items.FindByValue(orderBy).Selected = true;
                        }
                        catch { }
                    }
                }

                //统计记录数
                this.RdCnt = chargeBook.GetChargeItemDataListCnt(this.SqlCondition);

                //统计总消费额、优惠总金额
                decimal totalCharges = 0.0M;
                decimal totalDiscountAmount = 0.0M;
                // The totals use the same final filter as the count, so they sum every matching
                // row and not just the displayed page.
                chargeBook.GetChargeItemTotalCharges(this.SqlCondition, out totalCharges, out totalDiscountAmount);
                // Kept in ViewState so the displayed totals survive later postbacks.
                this.TotalCharges = totalCharges;
                this.TotalDiscountAmount = totalDiscountAmount;
            }
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            // Binds one page and returns false with the message in result on any exception, so Act
            // skips rendering.
            try
            {
                string orderBy = this.OrderBy;
                // Only the two RID orders are rewritten, with a cast to int on SQL2000 so ordering
                // is numeric; every other order expression is passed through unchanged.
                if (orderBy == "RID ASC")
                    orderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000
                     ? "cast(RID as int) ASC" : "RID ASC";
                else if (orderBy == "RID DESC")
                    orderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000
                       ? "cast(RID as int) DESC" : "RID DESC";

                DataTable dtMain = chargeBook.GetChargeItemDataList(currPage, PageSize, this.SqlCondition, orderBy);
                this.BindDataAndPager(currPage, dtMain);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        /// <param name="actName">操作方法名</param>
        /// <param name="customArg">在__doPostBack方法中传递的第1个参数</param>
        /// <param name="pageIndex">当前页码</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Only PageTo renders rows; result then holds the repeater's HTML.
            if (actName == "PageTo")
            {
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                result = new Utils.Control().RenderControl(rpMain);
            }
            else
            {
                // customArg has the form "ids$delPoints", split on '$'; an empty id list ends the
                // response with an ERROR-prefixed message.
                string delPoints = customArg.Split('$')[1];
                string ids = customArg.Split('$')[0];
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
            }
        }

        /// <summary>
        /// 导出到Excel事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //获取orderby属性
            string orderBy = this.OrderBy;
            //数据库中查询出数据集
            DataTable dtSrc = this.chargeBook.GetChargeItemDataList(1, int.MaxValue, this.SqlCondition, orderBy);
            //构造导出列
            DataTable newDt = new DataTable();
            // The table name doubles as the export name passed to ExcelHelper.
            newDt.TableName = "消费项目明细";
            // The order of this list sets the exported column order: fixed columns, then the
            // extension columns, then the amount, customer, optional merchant, remark and operator
            // columns.
            List<DataColumn> dataColumns = new List<DataColumn>
            {
                new DataColumn { ColumnName = "Operate_Date", Caption = "消费时间"},
                new DataColumn { ColumnName = "BizNo", Caption = "交易流水号"},
                new DataColumn { ColumnName = "Charge_Biz_Type", Caption = "消费方式"},
                new DataColumn { ColumnName = "Item_Type", Caption = "项目类型"},
                new DataColumn { ColumnName = "Item_Code", Caption = "项目编码"},
                new DataColumn { ColumnName = "Item_Name", Caption = "项目名称"},
                new DataColumn { ColumnName = "Unit", Caption = "单位"}
            };
            //拼接扩展列
            List<BizEntityExtendColumnInfo> myextendCols = consumeCharge.GetChargeItemExtendColumns();
            // The columns are fetched fresh because the extendColumns field is null during this
            // postback.
            foreach (var item in myextendCols)
            {
                dataColumns.Add(
                    new DataColumn
                    {
                        ColumnName = item.Col_Name,
                        Caption = item.Col_Title
                    });
            }

            dataColumns.Add(new DataColumn { ColumnName = "Price", Caption = "单价" });
            dataColumns.Add(new DataColumn { ColumnName = "Quantity", Caption = "数量" });
            dataColumns.Add(new DataColumn { ColumnName = "Discounts", Caption = "优惠金额" });
            dataColumns.Add(new DataColumn { ColumnName = "Charges", Caption = "优惠后金额" });
            dataColumns.Add(new DataColumn { ColumnName = "Customer_Type", Caption = "顾客类型" });
            dataColumns.Add(new DataColumn { ColumnName = "Name", Caption = "会员姓名" });
            dataColumns.Add(new DataColumn { ColumnName = "CardNo", Caption = "会员卡号" });
            //系统应用模式(0:单店版|1:单店版(连锁店);2:多商户版)
            if (this.SystemApplyMode == "2")
            {
                dataColumns.Add(new DataColumn { ColumnName = "Merchant_Name", Caption = "结算商户" });
            }

            dataColumns.Add(new DataColumn { ColumnName = "Remark", Caption = "备注" });
            dataColumns.Add(new DataColumn { ColumnName = "Operator_Name", Caption = "操作员" });
            // Each copied column keeps the default DataType, which is String, so every exported
            // cell is stored as text.
            foreach (DataColumn col in dataColumns)
            {
                DataColumn newCol = new DataColumn();
                newCol.ColumnName = col.ColumnName;
                newCol.DataType = col.DataType;
                newCol.Caption = col.Caption;
                newDt.Columns.Add(newCol);
            }
            //包装新的datatable(数据库中查询出数据集)
            foreach (DataRow srcRow in dtSrc.Rows)
            {
                DataRow newRow = newDt.NewRow();
                foreach (DataColumn col in newDt.Columns)
                {
                    // Every export column must exist in dtSrc, or the row indexer throws. The
                    // three coded columns are then overwritten with their display text from the
                    // converters.
                    newRow[col.ColumnName] = srcRow[col.ColumnName];
                    //消费方式
                    if (col.ColumnName == "Charge_Biz_Type")
                    {
                        newRow[col.ColumnName] = ChargeBizTypeConverter.Convert_Value_ToText(srcRow[col.ColumnName].ToString());
                    }
                    //项目类型
                    else if (col.ColumnName == "Item_Type")
                    {
                        newRow[col.ColumnName] = ItemTypeConverter.Convert_Value_ToText(srcRow[col.ColumnName].ToString());
                    }
                    //顾客类型
                    else if (col.ColumnName == "Customer_Type")
                    {
                        newRow[col.ColumnName] = PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(srcRow[col.ColumnName].ToString());
                    }
                }
                newDt.Rows.Add(newRow);
            }
            //导出到Excel
            List<DataTable> tables = new List<DataTable>();
            tables.Add(newDt);
            // All rows come from page 1 with int.MaxValue as the page size, so the export holds
            // the entire filtered set and not just the page on screen.
            ExcelHelper.ExportToExcel_AspNet(newDt.TableName, tables, "");
        }

        /// <summary>
        /// 按条件查询收银流水帐
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Collects every criterion and treats the tooltip placeholder texts as empty. Only the
            // keywords are URL-encoded; the other values go into the query string as they are.
            string chargeBizType = ddlChargeBizType.SelectedValue;
            string customerType = ddlCustomerType.SelectedValue;
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? ""
                : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            // seachtype is always sent as "1"; Page_Load never reads it.
            string seachType = "1";
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            string dayAccountFlag = ddlDayAccountFlag.SelectedValue;
            string dayAccountID = txtDayAccountID.Text.Trim() == dayAccountID_ToolTip ? ""
                : txtDayAccountID.Text.Trim();
            string orderBy = ddlOrderBy.SelectedValue;

            string extendQueryString = "chargebiztype=" + chargeBizType + "&customertype=" + customerType
                + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&seachtype=" + seachType
                + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&orderby=" + orderBy
                + "&dayaccountflag=" + dayAccountFlag + "&dayaccountid=" + dayAccountID + "&issearch=1";

            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                extendQueryString += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // The redirect carries issearch=1, which sends Page_Load into the query-string branch;
            // passing true ends the current request here.
            Response.Redirect(
                Request.CurrentExecutionFilePath + "?" + extendQueryString,
                true);
        }

        /// <summary>
        /// Each dropdown change triggers the same full redirect as the search button.
        /// </summary>
        protected void ddlChargeBizType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlCustomerType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlOperateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 装载消费方式
        /// </summary>
        public void LoadChargeBizTypeItems()
        {
            // The first item carries an empty value and acts as the unfiltered choice.
            this.ddlChargeBizType.Items.Add(new ListItem("消费方式", ""));
            Array stateEnums = Enum.GetValues(typeof(ChargeBizType));

            // Iterating the enum's values as int gives each item its numeric value, which is what
            // the Charge_Biz_Type filter compares against.
            foreach (int stateEnum in stateEnums)
            {
                ListItem listItem = new ListItem(ConsumeBizTypeConverter.Convert_Value_ToText(stateEnum.ToString()), stateEnum.ToString());
                this.ddlChargeBizType.Items.Add(listItem);
            }
        }


        /// <summary>
        /// 装载顾客类型
        /// </summary>
        public void LoadCustomerTypeItems()
        {
            this.ddlCustomerType.Items.Add(new ListItem("顾客类型", ""));
            // Built the same way as the charge-type list, with numeric values and converter text.
            Array stateEnums = Enum.GetValues(typeof(PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType));

            foreach (int stateEnum in stateEnums)
            {
                ListItem listItem = new ListItem(PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(stateEnum.ToString()), stateEnum.ToString());
                this.ddlCustomerType.Items.Add(listItem);
            }
        }

        /// <summary>
        /// 加载扩展列
        /// </summary>
        public void LoadExtendColumns()
        {
            // Each item's value is the column name, which Page_Load accepts as a search field only
            // if it starts with "ex_" and matches a loaded column.
            foreach (var item in this.extendColumns)
            {
                ddlSearchField.Items.Add(new ListItem(item.Col_Title, item.Col_Name));
            }
        }

        /// <summary>
        /// 绑定扩展列头部
        /// </summary>
        /// <returns></returns>
        public string ShowExtendColumnHeaders()
        {
            // A header cell is emitted only for columns whose Col_ShowInList equals the numeric
            // YesNo.Yes value, the same test the row binding uses, so headers line up with cells.
            // If extendColumns is null, this returns an empty string.
            StringBuilder columns = new StringBuilder();
            if (this.extendColumns != null)
            {
                foreach (var item in this.extendColumns)
                {
                    if (item.Col_ShowInList == ((int)YesNo.Yes).ToString("d"))
                    {
                        columns.Append("<td style=\"width:" + item.Col_Width + "px;text-align:center;\">"
                            + item.Col_Title + "</td>");
                    }
                }
            }

            return columns.ToString();
        }

        /// <summary>
        /// 扩展列数据绑定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void rpMain_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items carry no data row, so only data items get
            // extension cells.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                DataRowView drv = (DataRowView)e.Item.DataItem;
                Literal litExtendColumns = (Literal)e.Item.FindControl("ltExtendColumns");
                // The cached list is used when present; otherwise it is fetched again, for example
                // after the 20-minute entry has expired.
                List<BizEntityExtendColumnInfo> extendCols = (List<BizEntityExtendColumnInfo>)Page.Cache["CHARGE_ITEM_EXTENDCOLUMNS"];
                if (extendCols == null)
                {
                    extendCols = consumeCharge.GetChargeItemExtendColumns();
                }
                if (extendCols != null)
                {
                    StringBuilder columns = new StringBuilder();
                    foreach (var item in extendCols)
                    {
                        if (item.Col_ShowInList == ((int)YesNo.Yes).ToString("d"))
                        {
                            // Col_Name must be a column of the bound row; DBNull values become
                            // empty strings through ToString.
                            string myCellValue = drv[item.Col_Name].ToString();
                            // Only non-null values of DateTime-typed columns are reformatted to
                            // yyyy-MM-dd; every other value keeps its default text.
                            if (item.Col_DataType == ((int)DictBizEntityExtendColumnDataType.DateTime).ToString() && drv[item.Col_Name] != DBNull.Value)
                            {
                                DateTime cellDate = Convert.ToDateTime(drv[item.Col_Name]);
                                myCellValue = cellDate.ToString("yyyy-MM-dd");
                            }
                            columns.Append("<td style=\"text-align:" + item.Col_DataTextAlign + ";\">"
                                + HttpUtility.HtmlEncode(myCellValue) + "</td>");
                        }
                    }
                    litExtendColumns.Text = columns.ToString();
                }
            }
        }

        /// <summary>
        /// 转义SQL字符串字面量中的单引号
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubles each single quote so the value stays inside its SQL literal, for example
            // it's becomes it''s; null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        protected override Repeater RpMainData
        {
            // Gives the base page the repeater it binds data into.
            get { return this.rpMain; }
        }
    }
}
