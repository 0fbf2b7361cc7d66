/*
 * Shows a ranked list of charge items sold by one shop within a date range, optionally filtered by
 * item category and sorted by a chosen column. On the first request the filters go into ViewState,
 * either from defaults (the user's shop, the current month, total charges descending) or from the
 * query string that btnSearch_Click builds before it redirects back with issearch=1. Act handles
 * the paging requests: it calls LoadMainData, which queries Stat, sums TotalCharges and binds the
 * repeater, and then returns the rendered repeater. The Excel export runs the same query from
 * ViewState and copies five columns into a new table.
 */
using SystemInfo = PRINENOR.FX.Core.SystemInfo;
namespace PRINENOR.Modules.ObneVel.query
{
    #region 引用包
    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using PRINENOR.Modules.ObneVel.Core;
    using PRINENOR.Modules.ObneVel.Core.Business.Basic;
    using PRINENOR.Modules.ObneVel.Core.Business.Customer;
    using PRINENOR.Modules.ObneVel.Core.Business.Goods;
    using PRINENOR.Modules.ObneVel.Core.Business.Query;
    using PRINENOR.Modules.ObneVel.WebBase;
    using PRINENOR.Utils;
    #endregion

    /// <summary>
    /// 项目销售统计
    /// </summary>
    public partial class chargeitem_salerank_list : BasePage_EditList_NoFresh
    {
        /// <summary>
        /// 1.业务对象
        /// </summary>
        #region private Stat statObj = new Stat();
        private Stat statObj = new Stat();
        #endregion

        /// <summary>
        /// 4.参数
        /// </summary>
        #region protected string ShopCode
        protected string ShopCode
        {
            // This property hides the base page's ShopCode, which the default branch reads as
            // base.ShopCode. The getter calls ToString on the ViewState entry, so the key must be
            // set first. On an issearch request it is set only when the shop lookup returns a
            // name.
            get { return ViewState["Shop_Code"].ToString(); }
            set { ViewState["Shop_Code"] = value; }
        }
        #endregion

        #region protected string BeginDate
        /// <summary>
        /// Held as text, normally yyyy-MM-dd. LoadMainData and the export turn it back into a date
        /// with DateTime.Parse.
        /// </summary>
        protected string BeginDate
        {
            get { return ViewState["BeginDate"].ToString(); }
            set { ViewState["BeginDate"] = value; }
        }
        #endregion

        #region protected string EndDate
        protected string EndDate
        {
            get { return ViewState["EndDate"].ToString(); }
            set { ViewState["EndDate"] = value; }
        }
        #endregion

        #region protected string ItemCategory
        /// <summary>
        /// An empty string matches the empty-valued placeholder entry that LoadChargeItemCategories
        /// adds at the top of ddlCategory.
        /// </summary>
        protected string ItemCategory
        {
            get { return ViewState["ItemCategory"].ToString(); }
            set { ViewState["ItemCategory"] = value; }
        }
        #endregion

        #region protected string OrderBy
        /// <summary>
        /// This sort expression is passed unchanged to GetChargeItemSaleRankDataList. When it comes
        /// from the query string, a list value such as "column|direction" becomes "column
        /// direction".
        /// </summary>
        protected string OrderBy
        {
            get { return ViewState["OrderBy"].ToString(); }
            set { ViewState["OrderBy"] = value; }
        }
        #endregion

        #region public decimal TotalAmount

        public decimal TotalAmount
        {
            // Convert.ToDecimal(null) returns 0, so an unset key reads as zero.
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }
        #endregion

        #region Page_Load 页面加载
        /// <summary>
        /// Page_Load 页面加载
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request. Later postbacks keep the filters that are already in
            // ViewState.
            if (!Page.IsPostBack)
            {
                LoadChargeItemCategories();

                IfSearch = true;

                // Setting these keys up front keeps the ToString getters from failing when the
                // query-string branch leaves a filter unset.
                ItemCategory = string.Empty;

                OrderBy = string.Empty;

                TotalAmount = 0;

                // btnSearch_Click always appends issearch=1, so a missing key means a direct
                // visit, and the defaults are used.
                if (Request.QueryString["issearch"] == null)
                {
                    this.txtShop.Text = ShopName;
                    this.txtShop_hiddenValue.Value = base.ShopCode;

                    var today = DateTime.Today;

                    // The default range runs from the first day of the current month through
                    // today.
                    var begin = new DateTime(today.Year,today.Month,1);
                    var end = DateTime.Today;

                    // The chained assignment fills the textbox and ViewState with the same text.
                    // The invariant culture keeps the dash format whatever the server culture is.
                    this.txtBeginDate.Text = BeginDate = begin.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.txtEndDate.Text = EndDate = end.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                    OrderBy = "TotalCharges DESC";

                    //基础参数的回传
                    ShopCode = this.txtShop_hiddenValue.Value;
                }
                else
                {
                    #region 门店查询条件

                    // An empty shop code ends the request with an error message. A non-empty code
                    // is accepted only when the shop lookup returns a name.
                    string queryShopCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopCode"]);
                    if (!string.IsNullOrEmpty(queryShopCode))
                    {
                        try
                        {
                            // Any exception from the lookup is swallowed. In that case the textbox
                            // and ShopCode are left unchanged.
                            var queryShopName = new ShopDict().GetEntity(queryShopCode).Shop_Name;
                            if (!string.IsNullOrEmpty(queryShopName))
                            {
                                this.txtShop.Text = queryShopName;
                                this.txtShop_hiddenValue.Value = queryShopCode;
                                ShopCode = queryShopCode;
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        Response.Write("参数shopCode的值无效！");
                        // Response.End stops processing, so none of the later filters are read.
                        Response.End();
                    }
                    #endregion

                    #region 起始时间查询条件

                    // When begindate is missing or not a valid date, BeginDate falls back to
                    // 1900-01-01 and the textbox stays unchanged.
                    if (string.IsNullOrEmpty(Request.QueryString["begindate"]) == false && DataValidator.IsDateTime(Request.QueryString["begindate"]))
                    {
                        this.txtBeginDate.Text = Request.QueryString["begindate"];
                        BeginDate = Request.QueryString["begindate"];
                    }
                    else//默认从1900年1月1日开始
                    {
                        BeginDate = "1900-01-01";
                    }
                    #endregion

                    #region 结束时间查询条件

                    if (string.IsNullOrEmpty(Request.QueryString["enddate"]) == false && DataValidator.IsDateTime(Request.QueryString["enddate"]))
                    {
                        this.txtEndDate.Text = Request.QueryString["enddate"];
                        EndDate = Request.QueryString["enddate"];
                    }
                    else//默认为当前日期
                    {
                        // A missing or invalid enddate falls back to today, in the same format as
                        // the defaults.
                        EndDate = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    #endregion

                    #region 时间查询条件
                    // The date rule only restores the dropdown selection. It is not stored in
                    // ViewState and is not passed to the query.
                    if (string.IsNullOrEmpty(context.GetStringFromQueryString("daterule")) == false)
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value. The resulting
                            // exception is caught, so the list just stays unselected.
                            this.ddlDateRule.Items.FindByValue(context.GetStringFromQueryString("daterule")).Selected = true;
                        }
                        catch
                        { }
                    }
                    #endregion

                    #region 商品分类查询条件
                    // The category is stored even when it is not among the dropdown's values. Only
                    // the selection step is guarded by the catch.
                    string category = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                    if (string.IsNullOrEmpty(category)==false)
                    {
                        ItemCategory = category;

                        try
                        {
                            this.ddlCategory.ClearSelection();
                            this.ddlCategory.Items.FindByValue(category.ToString()).Selected = true;
                        }
                        catch
                        { }
                    }
                    #endregion

                    #region 商品排序条件
                    string orderbyText = context.GetStringFromQueryString("orderby");
                    orderbyText = SecurityHelper.FiltrateSqlInjectionCharacters(orderbyText);
                    // An orderby value is used only if ddlOrderBy contains it, which limits the
                    // sort expression to the list's own values.
                    if (string.IsNullOrEmpty(orderbyText) == false && this.ddlOrderBy.Items.FindByValue(orderbyText) != null)
                    {
                        OrderBy = orderbyText.Replace("|", " ");

                        try
                        {
                            this.ddlOrderBy.ClearSelection();
                            this.ddlOrderBy.Items.FindByValue(orderbyText).Selected = true;
                        }
                        catch
                        { }
                    }
                    #endregion
                }

                // This covers the issearch path when orderby was missing or rejected.
                if (string.IsNullOrEmpty(OrderBy) == true)
                {
                    OrderBy = "TotalCharges DESC";
                }
            }
        }
        #endregion

        #region 载入信息列表 　LoadMainData()　
        /// <summary>
        /// 载入列表信息
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                DateTime sDate = DateTime.Parse(BeginDate);
                // Adding one day moves the end to midnight after the chosen end date, so the query
                // bound covers that whole day.
                DateTime eDate = DateTime.Parse(EndDate).AddDays(1);

                // For soft levels "1", "2" and "3", both bounds are replaced with
                // DateHelper.NULL_DATE before the query runs.
                if (SystemInfo.SoftInfo.SoftLevel == "1" || SystemInfo.SoftInfo.SoftLevel == "2" || SystemInfo.SoftInfo.SoftLevel == "3")
                {
                    sDate = DateHelper.NULL_DATE;
                    eDate = DateHelper.NULL_DATE;
                }
                System.Data.DataTable dt = statObj.GetChargeItemSaleRankDataList(ShopCode, ItemCategory, sDate, eDate, OrderBy);

                // With no rows, TotalAmount keeps its previous value, which is 0 after the first
                // load.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // DataTable.Compute returns DBNull when every TotalCharges value is null.
                    // Convert.ToDecimal then throws, and the catch below turns that into the error
                    // result.
                    TotalAmount = Convert.ToDecimal(dt.Compute("SUM(TotalCharges)", ""));
                }

                BindData(dt);

                return true;
            }
            catch (Exception ex)
            {
                // The message goes into result, the reply for the request. Returning false tells
                // Act to skip rendering the repeater.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 处理Ajax请求 Act(string actName, string customArg)
        /// <summary>
        /// 处理Ajax请求
        /// </summary>
        /// <param name="actName">动作表示</param>
        /// <param name="customArg">附加客户端参数</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //载入分页数据内容
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // On failure, result already holds the error text from LoadMainData.
                if (!LoadMainData())
                {
                    return;
                }

                //重新生成列表并返回
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }

            // Other actions expect customArg in the form "ids$scope". Without a '$', arg[1] throws
            // IndexOutOfRangeException.
            string[] arg = customArg.Split('$');

            //查询附加条件的值
            string scopeValues_ToString = arg[1];

            //IDs的值
            string idsValues_ToString = arg[0];
            if (idsValues_ToString.Length == 0)
            {
                // The "ERROR|" prefix marks the reply as a failure before Response.End stops the
                // request.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
                return;
            }
            string[] idsArray_String = idsValues_ToString.Split(',');
        }
        #endregion

        #region protected void lbnExportToExcel_Click(object sender, EventArgs e) 导出Excel
        /// <summary>
        /// Uses the filters in ViewState but does not replace the dates by soft level as
        /// LoadMainData does. Exceptions are not caught here.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            #region 获取参数
            DateTime sDate = DateTime.Parse(BeginDate);
            DateTime eDate = DateTime.Parse(EndDate).AddDays(1);
            #endregion

            System.Data.DataTable dt = statObj.GetChargeItemSaleRankDataList(ShopCode, ItemCategory, sDate, eDate, OrderBy);

            #region 对当前dt的字段进行调整

            System.Data.DataTable newDt = new System.Data.DataTable();
            newDt.TableName = "商品销售排行";

            #region 字段过滤

            // These columns serve only as name and caption templates. A new DataColumn defaults to
            // the string type, so every exported column is text and the amounts are converted to
            // strings when copied.
            List<System.Data.DataColumn> filterFiedList = new List<System.Data.DataColumn>();
            {
                filterFiedList.Add(new System.Data.DataColumn() { ColumnName = "Item_Code", Caption = "项目代码" });
                filterFiedList.Add(new System.Data.DataColumn() { ColumnName = "Item_Name", Caption = "项目名称" });
                filterFiedList.Add(new System.Data.DataColumn() { ColumnName = "Unit", Caption = "单位" });
                filterFiedList.Add(new System.Data.DataColumn() { ColumnName = "TotalCharges", Caption = "销售金额" });
                filterFiedList.Add(new System.Data.DataColumn() { ColumnName = "TotalQuantity", Caption = "销售数量" });
            }


            foreach (System.Data.DataColumn oldColumn in filterFiedList)
            {
                System.Data.DataColumn newColum = new System.Data.DataColumn();
                newColum.ColumnName = oldColumn.ColumnName;
                newColum.DataType = oldColumn.DataType;
                newColum.Caption = oldColumn.Caption;
                newDt.Columns.Add(newColum);
            }
            #endregion

            #region 重新导入数据到新的表

            {
                foreach (System.Data.DataRow oldRow in dt.Rows)
                {
                    //创建新的一行对象
                    System.Data.DataRow newRow = newDt.NewRow();

                    //循环赋值给新行的字段
                    foreach (System.Data.DataColumn newColum in newDt.Columns)
                    {
                        // The query result must contain all five column names, or the indexer
                        // throws ArgumentException.
                        newRow[newColum.ColumnName] = oldRow[newColum.ColumnName];
                    }

                    //添加新行到新表中
                    newDt.Rows.Add(newRow);
                }
            }
            #endregion
            #endregion

            #region 导出新的表

            {
                List<System.Data.DataTable> tableList = new List<System.Data.DataTable>();
                tableList.Add(newDt);

                // A one-table list is passed, with the table name given as the first argument.
                ExcelHelper.ExportToExcel_AspNet(newDt.TableName, tableList, "");
            }
            #endregion


        }
        #endregion

        /// <summary>
        /// Changing the category goes through the same redirect as the search button, so the page
        /// reloads from the query string.
        /// </summary>
        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            //载入明细数据
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// Changing the sort order reloads through the same redirect as the category list.
        /// </summary>
        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            //载入明细数据
            btnSearch_Click(sender, e);
        }

        #region public void btnSearch_Click(object sender, EventArgs e) 查询
        /// <summary>
        /// 查询
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            #region 获取查询条件

            //门店
            string shopCode = this.txtShop_hiddenValue.Value;

            //商品分类
            string category = this.ddlCategory.SelectedValue;

            //时间范围规则
            string dateRule = this.ddlDateRule.SelectedValue;

            //起始日期
            string beginDate = this.txtBeginDate.Text.Trim();

            //结束日期
            string endDate = this.txtEndDate.Text.Trim();

            //排序
            string orderby = this.ddlOrderBy.SelectedValue;

            #endregion

            //刷新页面
            string customArg = "shopCode=" + shopCode + "&begindate=" + beginDate + "&enddate=" + endDate + "&category=" + category + "&daterule=" + dateRule + "&orderby=" + orderby + "&issearch=1";

            // With endResponse set to true, the current request ends here. The new GET request
            // carries issearch=1, so Page_Load reads every filter from the query string.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + customArg, true);
        }
        #endregion


        #region public void LoadChargeItemCategories()
        /// <summary>载入项目分类
        /// </summary>
        public void LoadChargeItemCategories()
        {
            // The placeholder's empty value is what ItemCategory stores when no category is
            // chosen.
            ddlCategory.Items.Add(new ListItem("项目分类", ""));

            // Categories are listed by code in ascending order, after the placeholder.
            System.Data.DataTable dt = new ChargeItemCategoryDict().GetDataList("", "Category_Code ASC");

            foreach (System.Data.DataRow dr in dt.Rows)
            {
                string categoryCode = dr["Category_Code"].ToString();
                string categoryName = dr["Category_Name"].ToString();

                ddlCategory.Items.Add(new ListItem(categoryName, categoryCode));

            }
        }
        #endregion

        /// <summary>
        /// Gives the base page the repeater that its binding uses.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }
    }
}
