/*
 * Lists refund records of face-to-face payment transactions, with paging, filters, a charge total
 * and an Excel export. On the first GET, Page_Load fills the platform, interface and business-type
 * dropdowns. It then turns query-string parameters into a SQL WHERE string kept in SqlCondition
 * and a sort kept in OrderBy, and uses them to get the record count and the total charges. The
 * search button and every filter dropdown go through btnSearch_Click, which only redirects back to
 * this page with the filters in the query string, so all filtering is rebuilt in Page_Load on the
 * new request. Paging arrives through Act with "PageTo", which loads one page via LoadMainData and
 * renders the repeater, while the export reuses the same condition and order to dump every
 * matching row.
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
using System.Globalization;

using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Enums;
using PRINENOR.BizComponents.CommonEntities.Enums;

using static PRINENOR.FX.Core.SystemInfo;
namespace PRINENOR.Modules.Membershop.payment
{
    /// <summary>
    /// 交易退款记录
    /// </summary>
    public partial class payonline_refund_editlist2 : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// 交易退款的对象实体
        /// </summary>
        PRINENOR.Modules.Payonline.Core.Business.PayonlineRefund refund = new PRINENOR.Modules.Payonline.Core.Business.PayonlineRefund();

        /// <summary>
        /// Total charges for the current condition, set once in Page_Load and kept in view state
        /// across postbacks; when nothing has been stored the getter yields 0, because
        /// Convert.ToDecimal returns zero for null.
        /// </summary>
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

        private void Page_Load(object sender, EventArgs e)
        {
            // When SoftInfo.SoftLevel equals "1" the page shows the function-limit note for
            // SoftLevelName and ends the response, so none of the loading below runs.
            if (SoftInfo.SoftLevel == "1")  // 1表示的是运行目前的级别
            {
                this.ShowSoftFunctionLimitNote(SoftInfo.SoftLevelName);
                
                Response.End();
            }

            // All filter setup runs only on the initial GET; paging and export postbacks rely on
            // the condition, order and totals built here.
            if (!Page.IsPostBack)
            {
                // 查询窗体条件
                this.LoadPaymentFactoryItems();
                // The dropdowns are filled before the query-string values are applied below,
                // because selecting a value needs the matching item to exist already;
                // LoadPaymentInterfaceItems reads factoryCode itself, so its list is narrowed to
                // the chosen platform.
                this.LoadPaymentInterfaceItems();
                this.LoadBizTypeItems();

                SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = false;
                // Every query starts from this base clause, which restricts rows to the Pay_F2F
                // transaction type written as its numeric value; each later filter is appended
                // with " AND".
                this.SqlCondition = "BizTransaction_Type='"
                                + ((int)PRINENOR.Modules.Payonline.Core.Enums.Payonline.BizTransactionType.Pay_F2F).ToString("d") + "'";

                // Default sort; it is replaced further down only by a value that exists in
                // ddlOrderBy.
                this.OrderBy = "RID DESC";

                // Without issearch, which btnSearch_Click always adds, the list defaults to
                // refunds requested from today onward, written in invariant yyyy-MM-dd form so the
                // SQL text does not depend on the server culture.
                if (Request.QueryString["issearch"] == null)
                {
                    // 默认只查询当天的交易记录
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Request_Refund_Date>='" + txtBeginDate.Text + "'";

                    this.IfSearch = true;    // 设置为搜索状态，以便获取总记录数
                }
                else
                {
                    // 获取布尔搜索条件
                    string biztype = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["biztype"]);
                    // An empty value, as sent by each dropdown's placeholder item, adds no filter.
                    if (!string.IsNullOrEmpty(biztype))
                    {
                        this.SqlCondition += " AND Biz_Type='" + biztype + "'";

                        this.IfSearch = true;

                        // Setting SelectedValue to a value missing from the list throws, so an
                        // unknown code still filters the query but leaves the control unselected
                        // instead of failing the page.
                        try
                        {
                            this.ddlBizType.ClearSelection();
                            this.ddlBizType.SelectedValue = biztype;
                        }
                        catch
                        { }
                    }

                    string factoryCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["factoryCode"]);
                    if (!string.IsNullOrEmpty(factoryCode))
                    {
                        this.SqlCondition += " AND Factory_Code='" + factoryCode + "'";

                        this.IfSearch = true;

                        // Same pattern as the business type: the filter always applies, and the
                        // selection is only restored if the code is in the list.
                        try
                        {
                            this.ddlPaymentFactories.ClearSelection();
                            this.ddlPaymentFactories.SelectedValue = factoryCode;
                        }
                        catch
                        { }
                    }


                    string paymentInterface = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["paymentInterface"]);
                    if (!string.IsNullOrEmpty(paymentInterface))
                    {
                        this.SqlCondition += " AND Payment_Interface_ID='" + paymentInterface + "'";

                        this.IfSearch = true;

                        // The interface list was already narrowed by factoryCode, so an interface
                        // from another platform filters the rows but cannot be shown as selected.
                        try
                        {
                            this.ddlPaymentInterfaces.ClearSelection();
                            this.ddlPaymentInterfaces.SelectedValue = paymentInterface;
                        }
                        catch
                        { }
                    }


                    // 获取搜索条件
                    string keywords = Request.QueryString["keywords"];
                    if (!String.IsNullOrEmpty(keywords))
                    {
                        // Hyphens are swapped to '|' around the filter call and restored
                        // afterwards so they come through it unchanged, provided the filter leaves
                        // '|' alone; for example "138-001" stays "138-001", while a '|' typed by
                        // the user ends up as '-'.
                        keywords = keywords.Replace("-", "|");
                        keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);
                        keywords = keywords.Replace("|", "-");
                    }
                    string searchfield = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // Keywords only apply when a search field is given as well; keywords alone add
                    // nothing to the condition.
                    if (!String.IsNullOrEmpty(keywords) && !String.IsNullOrEmpty(searchfield))
                    {
                        this.SqlCondition += " AND"; // 将搜索条件保存

                        this.txtKeyWords.Text = keywords;

                        string tableField = "";
                        if (!String.IsNullOrEmpty(searchfield))
                        {
                            // The searchfield codes map to columns: 1 name, 2 card number, 3
                            // mobile, 4 order number, 5 platform trade number; any other code
                            // throws and fails the request.
                            if (searchfield == "1")
                            {
                                tableField = "[Name]";
                            }
                            else if (searchfield == "2")
                            {
                                tableField = "CardNo";
                            }
                            else if (searchfield == "3")
                            {
                                tableField = "MobileNo";
                            }
                            else if (searchfield == "4")
                            {
                                tableField = "Order_No";
                            }
                            else if (searchfield == "5")
                            {
                                tableField = "PaymentPlat_Trade_No";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchfield);
                            }
                        }
                        this.SqlCondition += " " + tableField;

                        // 根据类型来指定搜索条件
                        string searchtype = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        if (!String.IsNullOrEmpty(searchtype))
                        {
                            // Type "1" gives a substring match and "2" an exact match; for example
                            // keywords "138" on field 3 with type "1" append " AND MobileNo LIKE
                            // '%138%'".
                            if (searchtype == "1")
                            {
                                this.SqlCondition += " LIKE '%" + keywords + "%'";
                            }
                            else if (searchtype == "2")
                            {
                                this.SqlCondition += " ='" + keywords + "'";
                            }
                        }
                        else
                        {
                            // When searchtype is absent, the substring match is used.
                            this.SqlCondition += " LIKE '%" + keywords + "%'";
                        }

                        //页面控制
                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            // FindByValue returns null for an unknown field code, and the
                            // resulting exception is swallowed, so the dropdown simply keeps no
                            // selection.
                            this.ddlSearchField.Items.FindByValue(searchfield).Selected = true;
                        }
                        catch
                        { }

                        this.IfSearch = true;
                    }

                    // 日期范围
                    string begindate = Request.QueryString["begindate"];
                    // The begin date is appended only if DataValidator accepts it; the today
                    // default is never combined with it, because that default is skipped whenever
                    // issearch is present.
                    if (!String.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        this.SqlCondition += " AND Request_Refund_Date>='" + begindate + "'"; // 将搜索条件保存
                        this.txtBeginDate.Text = begindate;

                        this.IfSearch = true;
                    }
                    string enddate = Request.QueryString["enddate"];
                    if (!String.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        // The end date is made inclusive by moving it one day forward and
                        // comparing with strict less-than, so an end date D covers every time on D
                        // up to midnight before D plus one.
                        DateTime _MinDate = DateTime.Parse(enddate);
                        string MinDate = _MinDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        this.SqlCondition += " AND Request_Refund_Date<'" + MinDate.Trim().Replace("'", "''") + "'"; // 将搜索条件保存
                        this.txtEndDate.Text = enddate;

                        this.IfSearch = true;
                    }

                    // 日期范围 规则
                    string daterule = context.GetStringFromQueryString("daterule");

                    // daterule only restores the dropdown selection; it adds nothing to
                    // SqlCondition, which depends on begindate and enddate alone.
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch
                        { }
                    }

                    // 排序号
                    string orderby = context.GetStringFromQueryString("orderby");
                    orderby = SecurityHelper.FiltrateSqlInjectionCharacters(orderby);
                    // orderby is accepted only if ddlOrderBy has an item with exactly that value,
                    // which limits sorting to the listed options; those values use '|' between
                    // column and direction, so "RID|DESC" becomes "RID DESC".
                    if (!String.IsNullOrEmpty(orderby) && this.ddlOrderBy.Items.FindByValue(orderby) != null)
                    {
                        this.OrderBy = orderby.Replace("|", " ");
                        try
                        {
                            this.ddlOrderBy.ClearSelection();
                            this.ddlOrderBy.Items.FindByValue(orderby).Selected = true;
                        }
                        catch
                        { }
                    }
                }

                // 设置计量长度..
                this.RdCnt = refund.GetDataListCnt(this.SqlCondition);

                // 获取总的充值数和手续费
                decimal totalCharges = new decimal(0, 0, 0, false, 1);
                // The decimal built above is zero with one decimal place (0.0) and is overwritten
                // through the out argument; the total is stored in view state so paging postbacks
                // do not recompute it.
                refund.GetTotalCharges(this.SqlCondition, out totalCharges);
                this.TotalCharges = totalCharges;
            }
        }

        /// <summary>
        /// Loads one page of rows for the current condition and binds it with the pager; on any
        /// exception it leaves the error text in result and returns false so Act can skip
        /// rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderby = this.OrderBy;
                // When DBConfig reports SQL Server 2000, RID sorts go through cast(RID as int) so
                // the order follows the integer value; any other sort string passes through
                // unchanged.
                if (orderby == "RID ASC")
                {
                    orderby = (DBVersion.SQL2000 == DBConfig.DBVersion) ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (orderby == "RID DESC")
                {
                    orderby = (DBVersion.SQL2000 == DBConfig.DBVersion) ? "cast(RID as int) DESC" : "RID DESC";
                }

                DataTable dt = this.refund.GetDataList(currPage, PageSize, this.SqlCondition, orderby);

                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Handles asynchronous actions from the page: "PageTo" reloads the page numbered pageIndex
        /// and returns the repeater's rendered HTML in result.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                // On failure result already holds the error message, so rendering is skipped and
                // that message is what the caller gets.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                this.result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
            }
            else
            {
                // Other actions expect customArg in the form "ids$status"; an argument without '$'
                // makes index 1 out of range and throws.
                string itemStatus = customArg.Split(new char[] { '$' })[1];  //新的状态
                string ids = customArg.Split(new char[] { '$' })[0];

                // Empty ids, for example customArg "$1", produce an "ERROR|" reply and end the
                // response.
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                    return;
                }
            }
        }


        #region 导出为Excel表格
        /// <summary>
        /// 导出到Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderby = this.OrderBy;
            // Page 1 with int.MaxValue as the page size fetches every matching row in one table,
            // using the same condition and order as the on-screen list.
            DataTable dt = refund.GetDataList(1, int.MaxValue, this.SqlCondition, orderby);

            DataTable _table = new DataTable();
            _table.TableName = "线下支付交易退款记录";

            //重构表头列   
            foreach (DataColumn c in new List<DataColumn>()
            {
                    new DataColumn() { ColumnName = "Request_Refund_Date", Caption = "申请退款日期"},

                    new DataColumn() { ColumnName = "Seller_ID", Caption = "商家退款账号"},
                    new DataColumn() { ColumnName = "Seller_Account_No", Caption = "商家退款账号"},

                    new DataColumn() { ColumnName = "CardNo", Caption = "会员卡号"},
                    new DataColumn() { ColumnName = "Member_Name", Caption = "会员姓名"},
                    new DataColumn() { ColumnName = "MobileNo", Caption = "手机号"},

                    new DataColumn() { ColumnName = "Request_Refund_Amount", Caption = "退款金额"},

                    new DataColumn() { ColumnName = "Buyer_ID", Caption = "买家用户ID"},
                    new DataColumn() { ColumnName = "Buyer_Account_No", Caption = "买家用户账号"},

                    new DataColumn() { ColumnName = "Factory_Code", Caption = "支付平台"},
                    new DataColumn() { ColumnName = "Payment_Interface_Name", Caption = "支付接口"},

                    new DataColumn() { ColumnName = "Biz_Type", Caption = "业务类型"},
                    new DataColumn() { ColumnName = "Biz_No", Caption = "商户系统业务单号"},
                    new DataColumn() { ColumnName = "Order_No", Caption = "商户系统统一支付订单号"},
                    
                    new DataColumn() { ColumnName = "Refund_Trade_No", Caption = "商户系统退款交易号"},
                    new DataColumn() { ColumnName = "PaymentPlat_Trade_No", Caption = "支付平台交易号"},
                    
                    new DataColumn() { ColumnName = "Biz_ProcessResult", Caption = "商户系统业务处理结果"},

                    new DataColumn() { ColumnName = "Remark", Caption = "备注"},
                    new DataColumn() { ColumnName = "Operator_Name", Caption = "操作员"}
                })
            {
                // Each prototype only supplies a name and a caption; the prototypes never set
                // DataType, so the export columns keep the DataColumn default type of string.
                DataColumn _col = new DataColumn();
                _col.ColumnName = c.ColumnName;
                _col.DataType = c.DataType;
                _col.Caption = c.Caption;

                _table.Columns.Add(_col);
            }

            foreach (DataRow dr in dt.Rows)
            {
                DataRow _row = _table.NewRow();

                foreach (DataColumn c in _table.Columns)
                {
                    // Values are copied by column name, so the source table must contain every
                    // listed column; a missing one makes the indexer throw and aborts the export.
                    _row[c.ColumnName] = dr[c.ColumnName];

                    //转换查看名称
                    if (c.ColumnName == "Biz_Type")
                    {
                        // Stored codes for business type and processing result are replaced with
                        // display text through PayonlineConverter; all other columns are copied as
                        // they are.
                        _row[c.ColumnName] = PayonlineConverter.OrderBizTypeConverter.Convert_Value_ToText(dr[c.ColumnName].ToString());
                    }
                    else if (c.ColumnName == "Biz_ProcessResult")
                    {
                        _row[c.ColumnName] = PayonlineConverter.BizProcessResultConverter.Convert_Value_ToText(dr[c.ColumnName].ToString());
                    }
                }
                
                _table.Rows.Add(_row);
            }


            List<DataTable> sheets = new List<DataTable>();
            sheets.Add(_table);

            // The sheet and file take their name from TableName, and the list holds this single
            // sheet.
            ExcelHelper.ExportToExcel_AspNet(_table.TableName, sheets, "");

        }
        #endregion

        /// <summary>
        /// Collects the current filter controls and redirects to this page with them in the query
        /// string, so Page_Load rebuilds the condition on the new GET; no query runs here.
        /// </summary>
        public void btnSearch_Click(Object sender, EventArgs e)
        {
            string factoryCode = this.ddlPaymentFactories.SelectedValue;
            string paymentInterfaceID = this.ddlPaymentInterfaces.SelectedValue;
            string bizType = this.ddlBizType.SelectedValue;

            // Text equal to keywords_ToolTip counts as no keyword, so an unchanged box adds no
            // search condition.
            string keywords = txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : txtKeyWords.Text.Trim();

            string searchfield = this.ddlSearchField.SelectedValue;
            // The search type is always "1", the substring match.
            string searchtype = "1";

            //获取查询日期范围
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            string daterule = this.ddlDateRule.SelectedValue;

            string orderby = this.ddlOrderBy.SelectedValue;

            //搜索成功
            string requestStr = "factoryCode=" + factoryCode + "&paymentInterface=" + paymentInterfaceID + "&biztype=" + bizType
                + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchfield + "&seachtype=" + searchtype
                + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + daterule
                + "&orderby=" + orderby + "&issearch=1";

            // A pagesize already in the query string is carried over, so the chosen page size
            // survives a new search.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"])) requestStr += "&pagesize=" + Request.QueryString["pagesize"];

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + requestStr);

        }

        /// <summary>
        /// 当排序框的select控件selectIndex发生改变时，触发查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the sort runs the same redirect as the search button, so the new order
            // applies at once and the other filters are kept.
            this.btnSearch_Click(sender, e);
        }

        #region 加载	支付平台、支付接口、业务选项
        protected void ddlPaymentFactories_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing a platform redirects, and on the new request LoadPaymentInterfaceItems
            // narrows the interface list to that platform's code.
            this.btnSearch_Click(sender, e);
        }

        protected void ddlPaymentInterfaces_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing an interface filters immediately through the same redirect.
            this.btnSearch_Click(sender, e);
        }

        protected void ddlBizType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing a business type filters immediately through the same redirect.
            this.btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 加载支付接口
        /// </summary>
        public void LoadPaymentInterfaceItems()
        {
            PRINENOR.Modules.Payonline.Core.Business.PaymentInterface bll = new PRINENOR.Modules.Payonline.Core.Business.PaymentInterface();
            
            // Only interfaces whose status equals the numeric value of DictDataStatus.Enabled are
            // listed.
            string where = "Interface_Status='" + ((int)DictDataStatus.Enabled).ToString("d") + "'";

            string factoryCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["factoryCode"]);
            // The platform comes from the query string rather than the dropdown, because this list
            // is only loaded on the first GET after a redirect.
            if (!string.IsNullOrEmpty(factoryCode))
            {
                where += " AND Factory_Code='" + factoryCode + "'";
            }
            
            DataTable dt = bll.GetDataList(where, "RID ASC");

            this.ddlPaymentInterfaces.DataSource = dt;
            this.ddlPaymentInterfaces.DataTextField = "Interface_Name";
            this.ddlPaymentInterfaces.DataValueField = "Interface_ID";
            this.ddlPaymentInterfaces.DataBind();

            // The placeholder at index 0 has an empty value, which Page_Load treats as no filter.
            this.ddlPaymentInterfaces.Items.Insert(0, new ListItem("支付接口", ""));
        }

        /// <summary>
        /// 加载支付平台
        /// </summary>
        public void LoadPaymentFactoryItems()
        {
            PRINENOR.Modules.Payonline.Core.Business.PaymentFactory bll = new PRINENOR.Modules.Payonline.Core.Business.PaymentFactory();

            // An empty where clause lists every platform, sorted by code.
            DataTable dt = bll.GetDataList("", "Factory_Code ASC");

            this.ddlPaymentFactories.DataSource = dt;
            this.ddlPaymentFactories.DataTextField = "Factory_Name";
            this.ddlPaymentFactories.DataValueField = "Factory_Code";
            this.ddlPaymentFactories.DataBind();

            // Same empty-valued placeholder as the interface list, inserted after binding so it
            // lands at the top.
            this.ddlPaymentFactories.Items.Insert(0, new ListItem("支付平台", ""));
        }

        /// <summary>
        /// 加载业务类型列表
        /// </summary>
        public void LoadBizTypeItems()
        {
            // The placeholder is added first so it stays at index 0 with an empty value.
            ddlBizType.Items.Add(new ListItem("业务类型", ""));

            
            Array va = Enum.GetValues(typeof(PRINENOR.Modules.Payonline.Core.Enums.Payonline.OrderBizType));
            // Each enum value becomes an item whose text comes from OrderBizTypeConverter and
            // whose value is the number as a string, the same form Page_Load compares with
            // Biz_Type; the foreach unboxes each value to int.
            foreach (int v in va)
            {
                ListItem li = new ListItem(PayonlineConverter.OrderBizTypeConverter.Convert_Value_ToText(v.ToString()), v.ToString());

                ddlBizType.Items.Add(li);
            }
        }
        #endregion

        /// <summary>
        /// Hands rpMain to the base pager class, which binds each page of rows into it.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return this.rpMain; }
        }
        

    }
}
