/*
 * Lists the gift outbound bill items of the current shop, filtered by search options taken from
 * the query string, and can export them to Excel. On the first request Page_Load turns the query
 * string into a SQL WHERE fragment held in SqlCondition, sets OrderBy and IfSearch, then fetches
 * the row count and the amount and quantity totals for that fragment. Paging later arrives through
 * Act, which reuses the same fragment to load one page and render the repeater. Searching never
 * filters in place: btnSearch_Click writes the form into a query string and redirects, so the next
 * first request rebuilds the fragment.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core;

using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Business.Gift;

namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_out_editlist : BasePage_EditList_Pager_NoFresh
    {
        #region 私有变量

        /// <summary>
        /// Shared by Page_Load, LoadMainData and the export handler; every query it runs receives
        /// the SqlCondition built on the first request.
        /// </summary>
        private OutBill outBill = new OutBill();

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, for example ab'c
        /// becomes 'ab''c' once wrapped; null is returned unchanged.
        /// </summary>
        private static string EscapeSqlString(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        #endregion

        #region 自有属性

        /// <summary>
        /// Convert.ToDecimal of a missing ViewState entry (null) yields 0, so reading this before
        /// Page_Load stores the total gives 0 rather than failing. It is written only on the first
        /// request, and postbacks read the stored value back.
        /// </summary>
        protected decimal TotalAmount //规定用来保存出库总金额的ViewState变量
        {
            set
            {
                this.ViewState["TotalAmount"] = value;
            }
            get
            {
                return Convert.ToDecimal(this.ViewState["TotalAmount"]);
            }
        }
        /// <summary>
        /// Kept as decimal although Page_Load fills it from an int count; a missing entry reads as
        /// 0, as with TotalAmount.
        /// </summary>
        protected decimal TotalQuantity //规定用来保存出库总数量的ViewState变量
        {
            set
            {
                this.ViewState["TotalQuantity"] = value;
            }
            get
            {
                return Convert.ToDecimal(this.ViewState["TotalQuantity"]);
            }
        }

        #endregion

        #region 事件处理

        /// <summary>
        /// The setup runs only on the first request; each search also arrives here as a first
        /// request, because btnSearch_Click redirects.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            //在此事件中只需处理有关权限的操作，数据加载放到JS中动态异步进行
            if (!Page.IsPostBack)
            {
                //加载出库分类下拉框
                LoadChargeOutClass();

                //记录当前页码
                this.SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = false;
                // Every later condition is appended as " AND ...", so this shop clause must come
                // first, and it stays in every query.
                this.SqlCondition = "Shop_Code='" + this.ShopCode + "'";

                // Newest bill numbers come first, and RID keeps the item rows of one bill in a
                // stable order.
                this.OrderBy = "Bill_NO DESC,RID ASC";

                #region 搜索条件处理
                // No issearch flag means the page was opened directly rather than through the
                // search redirect, so the list defaults to records checked on or after today.
                if (Request.QueryString["issearch"] == null)
                {
                    // The invariant yyyy-MM-dd format keeps the date text the same whatever the
                    // server culture, both in the box and in the SQL literal.
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                    this.SqlCondition += " AND Check_Date>='" + txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    //关键词
                    string searchKeyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // Keyword filtering needs both a keyword and a field; if either is missing, no
                    // field clause is added.
                    if (!string.IsNullOrEmpty(searchKeyWords) && !string.IsNullOrEmpty(searchField))
                    {
                        // This opening AND is completed by the field name and the match clause
                        // below; for example, searchfield=2 with keyword tea gives " AND Item_Name
                        // LIKE '%tea%'".
                        this.SqlCondition += " AND";

                        txtKeyWords.Text = searchKeyWords;

                        #region 搜索字段
                        string searchFieldName = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Maps the numeric dropdown value to a column name; any other value
                            // throws, which aborts the page request.
                            if (searchField == "1")
                            {
                                searchFieldName = "Item_Code";
                            }
                            else if (searchField == "2")
                            {
                                searchFieldName = "Item_Name";
                            }
                            else if (searchField == "3")
                            {
                                searchFieldName = "Bill_No";
                            }
                            else if (searchField == "4")
                            {
                                searchFieldName = "Checker_Name";
                            }
                            else if (searchField == "5")
                            {
                                searchFieldName = "Receiver_Name";
                            }
                            else if (searchField == "6")
                            {
                                searchFieldName = "Remark";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }
                        this.SqlCondition += " " + searchFieldName;
                        #endregion

                        #region 高级选项

                        // Fixed at "1", so the LIKE branch below is taken and keywords match
                        // anywhere in the column.
                        string searchMatchType = "1";

                        if (!string.IsNullOrEmpty(searchMatchType))
                        {
                            if (searchMatchType == "1")
                            {
                                this.SqlCondition += " LIKE '%" + EscapeSqlString(searchKeyWords) + "%'";
                            }
                            else if (searchMatchType == "2")
                            {
                                this.SqlCondition += " ='" + EscapeSqlString(searchKeyWords) + "'";
                            }
                        }
                        else
                        {
                            this.SqlCondition += " LIKE '%" + EscapeSqlString(searchKeyWords) + "%'";
                        }



                        #endregion

                        #region 恢复查询条件
                        // FindByValue returns null when no item has that value, and the empty
                        // catch absorbs the resulting exception, leaving the dropdown unselected
                        // instead of failing the page.
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;

                        }
                        catch
                        {

                        }
                        #endregion

                        this.IfSearch = true;
                    }
                    //出库类型
                    string queryOutClass = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("classcode"));
                    // An empty classcode, which is the value of the default item inserted in
                    // LoadChargeOutClass, adds no class filter.
                    if (!string.IsNullOrEmpty(queryOutClass))
                    {
                        this.SqlCondition += " AND Out_Class_Code='" + EscapeSqlString(queryOutClass) + "'";
                        this.IfSearch = true;

                        #region 恢复查询条件
                        try
                        {
                            ddlOutClass.ClearSelection();
                            ddlOutClass.Items.FindByValue(queryOutClass).Selected = true;

                        }
                        catch
                        {

                        }
                        #endregion

                    }
                    //往来单位
                    string queryTradingObject = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["tradingobject"]);
                    if (!string.IsNullOrEmpty(queryTradingObject))
                    {
                        // Matches any receiver name that contains the text, and puts the text back
                        // into the box.
                        this.SqlCondition += " AND Receiver_Name LIKE '%" + EscapeSqlString(queryTradingObject) + "%'";
                        txtTradingObject.Text = queryTradingObject;
                        this.IfSearch = true;

                    }
                    //日期
                    string queryBeginDate = Request.QueryString["begindate"];
                    // A date that DataValidator rejects is ignored rather than reported, so a
                    // malformed bound just drops that filter.
                    if (!string.IsNullOrEmpty(queryBeginDate) && DataValidator.IsDateTime(queryBeginDate))
                    {
                        // The begin date is compared with >=, so the whole begin day is included.
                        this.SqlCondition += " AND Check_Date>='" + queryBeginDate + "'";
                        txtBeginDate.Text = queryBeginDate;
                        this.IfSearch = true;
                    }
                    string queryEndDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(queryEndDate) && DataValidator.IsDateTime(queryEndDate))
                    {
                        DateTime endDate = DateTime.Parse(queryEndDate);
                        // The end bound moves one day forward and is compared with <, so every
                        // time on the end day is included: an end day D becomes Check_Date < D+1.
                        string searchEndDateText = endDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        this.SqlCondition = SqlCondition + " AND Check_Date<'" + searchEndDateText + "'";

                        txtEndDate.Text = queryEndDate;
                        this.IfSearch = true;
                    }
                    //搜索方式
                    string dateRule = context.GetStringFromQueryString("daterule");
                    // The date rule is only restored into its dropdown; it adds nothing to
                    // SqlCondition.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        #region 恢复查询条件
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;

                        }
                        catch
                        {

                        }
                        #endregion
                    }
                }//搜索条件处理结束
                #endregion
                //获取分页数据总数
                this.RdCnt = outBill.GetBillItemDataListCnt(this.SqlCondition);
                // The totals cover every row matching SqlCondition, not just the page shown, and
                // are computed once, here.
                decimal tempTotalAmount = 0.0M;
                int tempTotalQuantity = 0;
                outBill.GetBillItemTotalAmount(this.SqlCondition, out tempTotalAmount, out tempTotalQuantity);
                TotalAmount = tempTotalAmount;
                TotalQuantity = tempTotalQuantity;

            }
        }
        #endregion

        #region 绑定数据

        #region 公用数据绑定

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="currPage"></param>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string SqlOrderBy = this.OrderBy;


                // Loads only the requested page of PageSize rows, with the same condition and
                // order used for the count.
                System.Data.DataTable dt = outBill.GetBillItemDataList(currPage, this.PageSize, this.SqlCondition, SqlOrderBy);
                this.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // On failure the message goes into result for the async response, and false stops
                // the caller from rendering.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        ///异步回发操作
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg"></param>
        /// <param name="pageIndex"></param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region 翻页
            // A paging request renders the repeater markup into result and returns before the
            // argument parsing below.
            if (actName == "PageTo")
            {
                if (!this.LoadMainData(Int32.Parse(pageIndex)))
                {
                    return;
                }
                this.result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                return;
            }
            #endregion

            #region 数据处理
            // customArg is expected as "ids$operation", and arg[1] throws if there is no '$'. ids
            // is a comma-separated list, and an empty one ends the response with an ERROR|
            // message.
            string[] arg = customArg.Split('$');
            string operateArg = arg[1];
            string ids = arg[0];
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] idList = ids.Split(',');
            #endregion

        }
        #endregion

        #endregion

        #region 页面事件

        #region 数据导出
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //开始按搜索条件查询数据
            string SqlOrderBy = this.OrderBy;
            // Page 1 with int.MaxValue as the page size fetches every matching row in one call,
            // using the list's condition and order.
            DataTable sourceDt = outBill.GetBillItemDataList(1, int.MaxValue, this.SqlCondition, SqlOrderBy);

            #region 处理表头

            DataTable reportSourceDt = new DataTable();
            reportSourceDt.TableName = "礼品出库记录";

            // Each name must exist in the source table, because the copy loop indexes source rows
            // by these names; Caption holds the header text.
            List<DataColumn> columnHeadList = new List<DataColumn>()
            {
                new DataColumn(){ColumnName="Bill_No",Caption="出库单号" },
                new DataColumn(){ColumnName="Out_Class_Name",Caption="出库类型" },
                new DataColumn(){ColumnName="Item_Code",Caption="礼品编码" },
                new DataColumn(){ColumnName="Item_Name",Caption="礼品名称" },
                new DataColumn(){ColumnName="Unit",Caption="单位" },
                new DataColumn(){ColumnName="Price",Caption="出库单价" },
                new DataColumn(){ColumnName="Quantity",Caption="出库数量" },
                new DataColumn(){ColumnName="Amount",Caption="出库金额" },
                new DataColumn(){ColumnName="Check_Date",Caption="出库日期" },
                new DataColumn(){ColumnName="Receiver_Name",Caption="往来单位" },
                new DataColumn(){ColumnName="Remark",Caption="备注" },
                new DataColumn(){ColumnName="Checker_Name",Caption="操作员" }
            };
            foreach (DataColumn columnHead in columnHeadList)
            {
                // A DataColumn created without a type defaults to string, so the copied DataType
                // is string and every report column is a string column.
                DataColumn dc = new DataColumn();
                dc.ColumnName = columnHead.ColumnName;
                dc.DataType = columnHead.DataType;
                dc.Caption = columnHead.Caption;
                reportSourceDt.Columns.Add(dc);
            }
            #endregion

            #region 填充行
            // Copies only the listed columns, in list order, from each source row.
            foreach (DataRow dr in sourceDt.Rows)
            {
                DataRow drReport = reportSourceDt.NewRow();
                foreach (DataColumn dc in reportSourceDt.Columns)
                {
                    drReport[dc.ColumnName] = dr[dc.ColumnName];
                }
                reportSourceDt.Rows.Add(drReport);
            }
            #endregion

            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(reportSourceDt);
            // The table name also serves as the export name.
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(reportSourceDt.TableName, dtList, "");
        }
        #endregion

        #region 搜索
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string searchKeyWords = "";
            // Text equal to the keywords_ToolTip placeholder counts as no keyword.
            searchKeyWords = (txtKeyWords.Text.Trim() == keywords_ToolTip) ? "" : txtKeyWords.Text.Trim();

            string searchField = ddlSearchField.SelectedValue;
            string searchOutClassCode = ddlOutClass.SelectedValue;
            string searchTradingObject = txtTradingObject.Text.Trim();

            string dateRule = ddlDateRule.SelectedValue;
            string searchBeginDateText = txtBeginDate.Text.Trim();
            string searchEndDateText = txtEndDate.Text.Trim();

            // Only the keywords and the trading object are URL-encoded; the other values are
            // dropdown values or date text. issearch=1 tells Page_Load to read these parameters
            // instead of applying the default date.
            string searchUrl = "keywords=" + Server.UrlEncode(searchKeyWords) + "&searchfield=" + searchField + "&tradingobject=" + Server.UrlEncode(searchTradingObject) + "&classcode=" + searchOutClassCode + "&begindate=" + searchBeginDateText + "&enddate=" + searchEndDateText + "&daterule=" + dateRule + "&issearch=1";

            // Carries the page size forward so the redirected page keeps it.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                searchUrl += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Passing true ends the current response, so nothing runs after the redirect.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + searchUrl, true);
        }
        #endregion

        #region 出库分类搜索事件
        protected void ddlOutClass_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the class reruns the full search, so the other form filters are kept along
            // with the new class.
            btnSearch_Click(sender, e);
        }
        #endregion

        #endregion

        #region 数据加载

        #region 出库分类
        public void LoadChargeOutClass()
        {
            Core.Business.Gift.OutClass OC = new Core.Business.Gift.OutClass();

            // An empty condition loads every out class, ordered by code.
            DataTable dt = OC.GetDataList("", "Class_Code ASC");
            this.ddlOutClass.DataSource = dt;
            ddlOutClass.DataTextField = "Class_Name";
            ddlOutClass.DataValueField = "Class_Code";
            // After binding, a default item with an empty value is inserted at index 0; choosing
            // it sends an empty classcode, which Page_Load treats as no class filter.
            ddlOutClass.DataBind();

            //插入默认项
            this.ddlOutClass.Items.Insert(0, new ListItem("出库分类", ""));
        }
        #endregion

        #endregion

        #region 主界面数据绑定的数据绑定的数据控件

        /// <summary>
        /// Hands rpMain to the base page, which binds the data and the pager to this repeater.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }

        #endregion
    }
}
