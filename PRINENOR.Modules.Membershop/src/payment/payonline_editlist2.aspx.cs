/*
 * Shows a paged, filterable list of successful payment records of the Pay_F2F transaction type,
 * with a total amount and a spreadsheet export. On the first request Page_Load fills the platform,
 * interface and business-type dropdowns. It then turns the query string into a SQL WHERE fragment
 * in SqlCondition and a sort in OrderBy, and uses them to fetch the row count and the total
 * charges. Searches never filter inside a postback: btnSearch_Click and each dropdown change
 * handler redirect back here with the filters in the query string and issearch=1, so Page_Load
 * rebuilds the condition from the URL. Paging reaches Act with "PageTo", which loads one page
 * through LoadMainData and returns the repeater's rendered HTML, while lbnExportToExcel_Click
 * reuses the same condition to export every matching row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Enums;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.payment
{
    public partial class payonline_editlist2 : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// 设置、读取交易的总额
        /// </summary>
        protected decimal TotalCharges
        {
            set
            {
                ViewState["TotalCharges"] = value;
            }
            get
            {
                // Kept in ViewState so the total computed on the first request survives postbacks;
                // Convert.ToDecimal of a missing entry (null) gives 0.
                return Convert.ToDecimal(ViewState["TotalCharges"]);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            #region 软件功能限制
            // For soft level "1" only the limit note is written, and Response.End stops the
            // request, so none of the page setup below runs.
            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "1")
            {
                base.ShowSoftFunctionLimitNote(PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevelName);
                Response.End();
            }
            #endregion

            // Filters are built only on the initial request; a search comes back through this
            // branch because btnSearch_Click redirects instead of posting back.
            if (!Page.IsPostBack)
            {
                // The dropdowns must be bound before the query-string values are selected in them
                // below; selecting into an empty list would throw, and the empty catches would
                // hide it.
                LoadPaymentFactoryItems();
                LoadPaymentInterfaceItems();
                LoadBizTypeItems();
                base.SaveCurrentPageIndex(hfCurrPage);

                #region 查询
                IfSearch = false;
                // Every query starts from this transaction-type restriction, so each later clause
                // is appended starting with " AND".
                SqlCondition = "BizTransaction_Type='" + ((int)PRINENOR.Modules.Payonline.Core.Enums.Payonline.BizTransactionType.Pay_F2F).ToString("d") + "'";
                OrderBy = "RID DESC";
                // A plain visit without issearch shows only payments from today onward and
                // prefills the begin-date box.
                if (Request.QueryString["issearch"] == null)
                {
                    // The invariant culture keeps the date literal in yyyy-MM-dd form whatever the
                    // server culture is.
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Payed_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    // Each filter value goes through the helper filter, then EscapeSqlLiteral
                    // doubles its quotes before it is wrapped in quotes.
                    string bizType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["biztype"]);
                    if (!String.IsNullOrEmpty(bizType))
                    {
                        SqlCondition += " AND Biz_Type='" + EscapeSqlLiteral(bizType) + "'";
                        IfSearch = true;
                        try
                        {
                            // Setting SelectedValue to a value missing from the list throws; the
                            // empty catch keeps the filter in SqlCondition but leaves the dropdown
                            // on its prompt item.
                            ddlBizType.ClearSelection();
                            ddlBizType.SelectedValue = bizType;
                        }
                        catch { }
                    }

                    string factoryCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["factoryCode"]);
                    if (!String.IsNullOrEmpty(factoryCode))
                    {
                        SqlCondition += " AND Factory_Code='" + EscapeSqlLiteral(factoryCode) + "'";
                        IfSearch = true;
                        try
                        {
                            ddlPaymentFactories.ClearSelection();
                            ddlPaymentFactories.SelectedValue = factoryCode;
                        }
                        catch { }
                    }

                    string paymentInterface = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["paymentInterface"]);
                    if (!String.IsNullOrEmpty(paymentInterface))
                    {
                        SqlCondition += " AND Payment_Interface_ID='" + EscapeSqlLiteral(paymentInterface) + "'";
                        IfSearch = true;
                        try
                        {
                            ddlPaymentInterfaces.ClearSelection();
                            ddlPaymentInterfaces.SelectedValue = paymentInterface;
                        }
                        catch { }
                    }

                    string keyWords = Request.QueryString["keywords"];
                    if (!String.IsNullOrEmpty(keyWords))
                    {
                        // A dash is swapped to "|" and back around the filter, so dashes in
                        // keywords such as order or trade numbers survive it.
                        keyWords = keyWords.Replace("-", "|");
                        keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(keyWords);
                        keyWords = keyWords.Replace("|", "-");
                    }
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // The keyword clause is added only when both a keyword and a search field are
                    // present; either one alone is ignored.
                    if (!String.IsNullOrEmpty(keyWords) && !String.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";
                        txtKeyWords.Text = keyWords;
                        string searchColumn = "";
                        if (!String.IsNullOrEmpty(searchField))
                        {
                            // ｛ 1按会员 2按会员卡号 3 4订单号 5
                            if (searchField == "1")
                            {
                                searchColumn = "[Name]";
                            }
                            else if (searchField == "2")
                            {
                                searchColumn = "CardNo";
                            }
                            else if (searchField == "3")
                            {
                                searchColumn = "MobileNo";
                            }
                            else if (searchField == "4")
                            {
                                searchColumn = "Order_No";
                            }
                            else if (searchField == "5")
                            {
                                searchColumn = "PaymentPlat_Trade_No";
                            }
                            else 
                            {
                                // An unknown field value throws, so the request fails instead of
                                // leaving a dangling " AND" in the condition.
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }
                        SqlCondition += " " + searchColumn;

                        // Type "1" gives a contains match and "2" an exact match, and an empty
                        // type falls back to contains. For example, keyword "ab-1" with field "4"
                        // and type "1" appends " AND Order_No LIKE '%ab-1%'".
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                            {
                                SqlCondition += " LIKE '%" + EscapeSqlLiteral(keyWords) + "%'";
                            }
                            else if (searchType == "2")
                            {
                                SqlCondition += " ='" + EscapeSqlLiteral(keyWords) + "'";
                            }
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + EscapeSqlLiteral(keyWords) + "%'";
                        }

                        try
                        {
                            ddlSearchField.ClearSelection();
                            // FindByValue returns null when no item matches, and setting Selected
                            // on it then throws; the catch leaves the field dropdown unselected.
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }
                        IfSearch = true;
                    }

                    //日期
                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is used exactly as given once IsDateTime accepts it, so a
                    // time part in it stays in the comparison.
                    if (!string.IsNullOrEmpty(beginDate) && PRINENOR.Utils.DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Payed_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && PRINENOR.Utils.DataValidator.IsDateTime(endDate))
                    {
                        DateTime dtQueryEndDate = DateTime.Parse(endDate);
                        // The upper bound is the start of the day after the end date and is
                        // exclusive, so every payment on the end day matches. For example, an end
                        // date of day D at 15:00 becomes day D+1, the time is dropped by the
                        // format, and the clause becomes Payed_Date < D+1.
                        string dateSuffix = dtQueryEndDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Payed_Date<'" + dateSuffix + "'";
                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }

                    // The date rule only restores the dropdown selection; it adds nothing to
                    // SqlCondition.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!String.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }

                    string orderBy = context.GetStringFromQueryString("orderby");
                    orderBy = SecurityHelper.FiltrateSqlInjectionCharacters(orderBy);
                    // A sort is accepted only if it equals one of the dropdown's item values;
                    // otherwise the default "RID DESC" stays.
                    if (!string.IsNullOrEmpty(orderBy) && ddlOrderBy.Items.FindByValue(orderBy) != null)
                    {
                        // "|" separates column and direction in the item value, so a value such as
                        // "X|ASC" becomes "X ASC".
                        OrderBy = orderBy.Replace("|", " ");
                        try
                        {
                            ddlOrderBy.ClearSelection();
                            ddlOrderBy.Items.FindByValue(orderBy).Selected = true;
                        }
                        catch { }
                    }
                }
                #endregion


                // The count and the total are computed once, here, with the final condition; the
                // total is then kept in ViewState through TotalCharges.
                RdCnt = PRINENOR.Modules.Payonline.Core.Business.Payonline.GetPaySucOrderDataListCnt(SqlCondition);
                decimal totalCharges = new decimal(0.0);
                PRINENOR.Modules.Payonline.Core.Business.Payonline.GetPaySucOrderTotalCharges(SqlCondition, out totalCharges);
                TotalCharges = totalCharges;
             }
        }

        /// <summary>
        /// Hands the base pager the repeater that it binds and renders.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get
            {
                return rpMain;
            }
        }

        /// <summary>
        /// 加载主体数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string sequence = OrderBy;
                // Only the two RID orders are rewritten. With the SQL2000 configuration RID is
                // cast to int so it sorts numerically, and any other order string is passed
                // through unchanged.
                if (sequence == "RID ASC")
                {
                    sequence = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (sequence == "RID DESC")
                {
                    sequence = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }
                DataTable dt = PRINENOR.Modules.Payonline.Core.Business.Payonline.GetPaySucOrderDataList(currPage, PageSize, SqlCondition, sequence);
                BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception exc)
            {
                // On failure the message goes into result and false is returned, so Act skips
                // rendering and the caller receives the error text.
                result = "绑定数据时发生异常：" + exc.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                // Int32.Parse throws on a non-numeric page index.
                if (!LoadMainData(Int32.Parse(pageIndex)))
                {
                    return;
                }
                PRINENOR.Utils.Control c = new PRINENOR.Utils.Control();
                // The repeater's rendered HTML becomes the result sent back for the page change.
                result = c.RenderControl(rpMain);
            }
            else
            {
                // customArg is expected as ids, then "$", then a field. For example, "3,7$X" gives
                // values "3,7", field "X" and rids {"3","7"}. An argument without "$" throws
                // IndexOutOfRangeException here.
                string field = customArg.Split('$')[1];
                string values = customArg.Split('$')[0];
                if (values.Length == 0)
                {
                    // An empty id list writes an "ERROR|" prefixed message and ends the response.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] rids = values.Split(',');
                string whereCondition = string.Empty;
            }

        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string sequence = OrderBy;
            // All matching rows are fetched as one page of int.MaxValue rows with the list's
            // condition; unlike LoadMainData, the order is not rewritten for SQL2000.
            DataTable dtSource = PRINENOR.Modules.Payonline.Core.Business.Payonline.GetPaySucOrderDataList(1, int.MaxValue, SqlCondition, sequence);
            DataTable dtResult = new DataTable();
            dtResult.TableName = "线下支付交易记录";
            // These templates supply only names and captions, and their order fixes the column
            // order of the export.
            List<DataColumn> lstColumn = new List<DataColumn>() { 
                new DataColumn(){ ColumnName="Payed_Date",Caption="支付日期"},
                new DataColumn(){ ColumnName="Seller_ID",Caption="商家收款账号"},
                new DataColumn(){ ColumnName="Seller_Account_No",Caption="商家收款账号"},
                new DataColumn(){ ColumnName="CardNo",Caption="会员卡号"},
                new DataColumn(){ ColumnName="Member_Name",Caption="会员姓名"},
                new DataColumn(){ ColumnName="MobileNo",Caption="手机号"},
                new DataColumn(){ ColumnName="Payed_Amount",Caption="支付金额"},
                new DataColumn(){ ColumnName="Buyer_ID",Caption="买家用户ID"},
                new DataColumn(){ ColumnName="Buyer_Account_No",Caption="买家用户账号"},
                new DataColumn(){ ColumnName="Factory_Code",Caption="支付平台"},
                new DataColumn(){ ColumnName="Payment_Interface_Name",Caption="支付接口"},
                new DataColumn(){ ColumnName="Biz_Type",Caption="业务类型"},
                new DataColumn(){ ColumnName="Biz_No",Caption="商户系统业务单号"},
                new DataColumn(){ ColumnName="Order_No",Caption="商户系统统一支付订单号"},
                new DataColumn(){ ColumnName="PaymentPlat_Trade_No",Caption="支付平台交易号"},
                new DataColumn(){ ColumnName="Biz_ProcessResult",Caption="商户系统业务处理结果"},
                new DataColumn(){ ColumnName="Remark",Caption="备注"},
                new DataColumn(){ ColumnName="Operator_Name",Caption="操作员"}
            };
            foreach (var column in lstColumn)
            {
                DataColumn newColumn = new DataColumn();
                newColumn.ColumnName = column.ColumnName;
                // The templates never set DataType, so it holds the DataColumn default of string
                // and every export column is string-typed.
                newColumn.DataType = column.DataType;
                newColumn.Caption = column.Caption;
                dtResult.Columns.Add(newColumn);
            }
            foreach (DataRow sourceRow in dtSource.Rows)
            {
                DataRow row = dtResult.NewRow();
                foreach (DataColumn column in dtResult.Columns)
                {
                    // Every export column must exist in the source table; otherwise the sourceRow
                    // indexer throws ArgumentException.
                    row[column.ColumnName] = sourceRow[column.ColumnName];
                    if (column.ColumnName == "Biz_Type")
                    {
                        // Business-type and process-result codes are replaced by their display
                        // text from the converters.
                        row[column.ColumnName] = PayonlineConverter.OrderBizTypeConverter.Convert_Value_ToText(sourceRow[column.ColumnName].ToString());
                    }
                    else if (column.ColumnName == "Biz_ProcessResult")
                    {
                        row[column.ColumnName] = PayonlineConverter.BizProcessResultConverter.Convert_Value_ToText(sourceRow[column.ColumnName].ToString());
                    }
                }
                dtResult.Rows.Add(row);
            }
            List<DataTable> lstDataTable = new List<DataTable>();
            lstDataTable.Add(dtResult);
            // The table name also serves as the export name; the list holds this single table.
            ExcelHelper.ExportToExcel_AspNet(dtResult.TableName, lstDataTable, "");
        }

        #region 查询
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string factoryCode = ddlPaymentFactories.SelectedValue;
            string paymentInterface = ddlPaymentInterfaces.SelectedValue;
            string bizType = ddlBizType.SelectedValue;
            // Text equal to the placeholder tooltip counts as no keyword.
            string keyWords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            // Searches from the form always ask for a contains match.
            string searchType = "1";
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            string orderBy = ddlOrderBy.SelectedValue;
            // Only the keywords are URL-encoded. issearch=1 sends Page_Load into its query-string
            // branch, and empty dropdown values add no filter there.
            string qstr = "factoryCode=" + factoryCode + "&paymentInterface=" + paymentInterface + "&biztype=" + bizType + "&keywords=" + Server.UrlEncode(keyWords) + "&searchfield=" + searchField + "&seachtype=" + searchType + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&orderby=" + orderBy + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                // A page size given in the current URL is carried into the new one.
                qstr += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Passing true ends the response, so nothing after the redirect runs.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qstr, true);
        }

        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any change in a dropdown reruns the full search with the current values of all the
            // controls.
            btnSearch_Click(sender, e);
        }

        protected void ddlPaymentFactories_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        protected void ddlPaymentInterfaces_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        protected void ddlBizType_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        public void LoadPaymentInterfaceItems()
        {
            PRINENOR.Modules.Payonline.Core.Business.PaymentInterface paymentInterfaceBLL = new PRINENOR.Modules.Payonline.Core.Business.PaymentInterface();

            // Only interfaces with the enabled dictionary status are listed.
            string conditon = "Interface_Status='" + ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Enabled).ToString("d") + "'";
            // A platform in the URL narrows the list, so the interfaces offered match the chosen
            // platform.
            string factoryCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["factoryCode"]);
            if (!String.IsNullOrEmpty(factoryCode))
            {
                conditon += " AND Factory_Code='" + EscapeSqlLiteral(factoryCode) + "'";
            }

            DataTable dt = paymentInterfaceBLL.GetDataList(conditon, "RID ASC");
            ddlPaymentInterfaces.DataSource = dt;
            ddlPaymentInterfaces.DataTextField = "Interface_Name";
            ddlPaymentInterfaces.DataValueField = "Interface_ID";
            ddlPaymentInterfaces.DataBind();
            // The blank-valued prompt at index 0 means "any interface" and produces no filter.
            ddlPaymentInterfaces.Items.Insert(0, new ListItem("支付接口", ""));
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal; for
            // example, "a'b" becomes "a''b", and null is returned as null.
            return value == null ? value : value.Replace("'", "''");
        }

        public void LoadPaymentFactoryItems()
        {
            PRINENOR.Modules.Payonline.Core.Business.PaymentFactory paymentFactoryBLL = new PRINENOR.Modules.Payonline.Core.Business.PaymentFactory();
            // An empty condition lists all platforms, ordered by code.
            DataTable dt = paymentFactoryBLL.GetDataList("", "Factory_Code ASC");
            ddlPaymentFactories.DataSource = dt;
            ddlPaymentFactories.DataTextField = "Factory_Name";
            ddlPaymentFactories.DataValueField = "Factory_Code";
            ddlPaymentFactories.DataBind();
            ddlPaymentFactories.Items.Insert(0, new ListItem("支付平台", ""));
        }

        public void LoadBizTypeItems()
        {
            // Items are appended without clearing the list, which relies on this running only on
            // the first request.
            ddlBizType.Items.Add(new ListItem("业务类型", ""));
            Array arr = Enum.GetValues(typeof(PRINENOR.Modules.Payonline.Core.Enums.Payonline.OrderBizType));
            // Each enum value is unboxed to int, and its decimal string becomes the item value
            // that the biztype filter compares with Biz_Type.
            foreach (int item in arr)
            {
                ListItem li = new ListItem(PRINENOR.Modules.Payonline.Core.Enums.PayonlineConverter.OrderBizTypeConverter.Convert_Value_ToText(item.ToString()), item.ToString());
                ddlBizType.Items.Add(li);
            }
        }
        #endregion
    }
}
