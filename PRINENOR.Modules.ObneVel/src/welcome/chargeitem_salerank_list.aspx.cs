/*
 * Shows the current shop's charge items ranked by sales over a date range, with an optional
 * category filter and sort order, and exports the same rows to Excel. Filters travel through the
 * query string. The search button and both dropdown handlers redirect to this page with the
 * filters and issearch=1. The first, non-postback Page_Load then copies them into ViewState-backed
 * properties and the controls. Rows are fetched only when Act receives "PageTo" or
 * "CompletePageTo". LoadMainData queries with the ViewState values, sums TotalCharges and binds
 * the result. The export handler runs the same query from the same values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Business.Query;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.welcome{
    public partial class chargeitem_salerank_list : BasePage_EditList_NoFresh
    {
       /// <summary>
       /// Shared by LoadMainData and the export handler, which both call
       /// GetChargeItemSaleRankDataList with the same five arguments.
       /// </summary>
       Stat statObj = new Stat();

        #region 页面属性
        /// <summary>
        /// The filter properties live in ViewState so that paging and export postbacks reuse the
        /// first request's filters. Each getter calls ToString on the stored entry, so Page_Load's
        /// first pass must set all four before any later read.
        /// </summary>
        protected string BeginDate
        {
            get
            {
                return ViewState["BeginDate"].ToString();

            }
            set
            {
                ViewState["BeginDate"] = value;
            }
        }
        protected string EndDate
        {
            get
            {
                return ViewState["EndDate"].ToString();

            }
            set
            {
                ViewState["EndDate"] = value;
            }
        }
        protected string ItemCategory
        {
            get
            {
                return ViewState["ItemCategory"].ToString();

            }
            set
            {
                ViewState["ItemCategory"] = value;
            }
        }
        protected string OrderBy
        {
            get
            {
                return ViewState["OrderBy"].ToString();

            }
            set
            {
                ViewState["OrderBy"] = value;
            }
        }
        /// <summary>
        /// Convert.ToDecimal turns a missing ViewState entry into 0. Page_Load also sets it to 0
        /// explicitly.
        /// </summary>
        public decimal TotalAmount
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalAmount"]);
            }
            set
            {
                ViewState["TotalAmount"] = value;
            }
        }
        #endregion

        private void Page_Load(object sender, System.EventArgs e)
        {

            // Filters are set up only on the first request; postbacks read them back from
            // ViewState.
            if (!Page.IsPostBack)
            {
                // Categories must be loaded before the query-string checks below, because a
                // category is accepted only if FindByValue finds it in this list.
                LoadChargeItemCategories();

                IfSearch = true;
                ItemCategory = string.Empty;
                OrderBy = string.Empty;
                TotalAmount = 0;

                // Without issearch the page was opened directly. It defaults to today and the six
                // days before it (seven days inclusive), sorted by TotalCharges descending.
                if (Request.QueryString["issearch"] == null)//刚打开页面
                {

                    DateTime sysDateToday = System.DateTime.Today;
                    DateTime begDatew = sysDateToday.AddDays(-6);
                    // InvariantCulture "yyyy-MM-dd" text is what DateTime.Parse reads back in
                    // LoadMainData and the export.
                    txtBeginDate.Text = this.BeginDate = begDatew.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    txtEndDate.Text = this.EndDate = sysDateToday.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    hfBeginDate.Value = txtBeginDate.Text;
                    hfEndDate.Value = txtEndDate.Text;
                    OrderBy = "TotalCharges DESC";

                }
                else
                {
                    string str_BeginDate = Request.QueryString["begindate"];
                    // A missing or invalid begindate leaves the textbox unchanged and uses
                    // "1900-01-01" as the lower bound.
                    if (!string.IsNullOrEmpty(str_BeginDate) && DataValidator.IsDateTime(str_BeginDate))
                    {
                        txtBeginDate.Text = str_BeginDate;
                        this.BeginDate = str_BeginDate;
                    }
                    else
                        this.BeginDate = "1900-01-01";

                    string str_EndDate = Request.QueryString["enddate"];
                    // A missing or invalid enddate falls back to today.
                    if (!string.IsNullOrEmpty(str_EndDate) && DataValidator.IsDateTime(str_EndDate))
                    {
                        txtEndDate.Text = str_EndDate;
                        this.EndDate = str_EndDate;
                    }
                    else
                        this.EndDate = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture); ;

                    // The date rule only restores the dropdown selection; no query here uses it.
                    // The empty catch covers FindByValue returning null for an unknown value.
                    string ddlDateRuleStr = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(ddlDateRuleStr))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(ddlDateRuleStr).Selected = true;
                        }
                        catch { }
                    }

                    // The filtered category is kept only if it equals an existing dropdown value;
                    // otherwise ItemCategory stays the empty string set above.
                    string str_ItemCategory = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                    if (!string.IsNullOrEmpty(str_ItemCategory) && ddlCategory.Items.FindByValue(str_ItemCategory) != null)
                    {
                        ItemCategory = str_ItemCategory;
                        try
                        {
                            ddlCategory.ClearSelection();
                            ddlCategory.Items.FindByValue(str_ItemCategory.ToString()).Selected = true;
                        }
                        catch { }
                    }


                    string orderby = context.GetStringFromQueryString("orderby");
                    orderby = SecurityHelper.FiltrateSqlInjectionCharacters(orderby);
                    // The order value must equal a ddlOrderBy item value. Each "|" becomes a
                    // space, so "TotalCharges|DESC" becomes "TotalCharges DESC".
                    if (!string.IsNullOrEmpty(orderby) && ddlOrderBy.Items.FindByValue(orderby) != null)
                    {
                        OrderBy = orderby.Replace("|", " ");
                        //设置下拉框选项
                        try
                        {
                            ddlOrderBy.ClearSelection();
                            ddlOrderBy.Items.FindByValue(orderby).Selected = true;
                        }
                        catch { }
                    }
                }
                // Guarantees OrderBy is never empty when it reaches the query, for example when
                // the order parameter was absent or unknown.
                if (string.IsNullOrEmpty(OrderBy))
                {
                    OrderBy = "TotalCharges DESC";
                }


            }

        }


        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData()
        {
            // Any parse or query exception is turned into a message in result and a false return,
            // which makes Act skip rendering.
            try
            {
                DateTime begindate = DateTime.Parse(BeginDate);
                // One day is added so that the whole end day is included: an end date of day D
                // becomes midnight at the start of D+1.
                DateTime enddate = DateTime.Parse(EndDate).AddDays(1);
               

                DataTable dt = statObj.GetChargeItemSaleRankDataList(this.ShopCode, ItemCategory, begindate, enddate, OrderBy);
                //计算统计数据
                if (dt != null && dt.Rows.Count > 0)
                {
                    TotalAmount = Convert.ToDecimal(dt.Compute("SUM(TotalCharges)", ""));
                }
                base.BindData(dt);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Paging actions reload the data and return the repeater's rendered HTML in result. For
        /// any other action, customArg is split on '$': the text before the first '$' is a
        /// comma-separated id list, and the text after it is customArgFirst. For example, "3,7$x"
        /// gives ids "3" and "7". An empty id list writes an ERROR line and ends the response.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            switch (actName)
            {
                case "PageTo":
                case "CompletePageTo":
                    if (!LoadMainData())
                        return;
                    // RenderControl turns the freshly bound repeater into the string sent back as
                    // result.
                    PRINENOR.Utils.Control h = new PRINENOR.Utils.Control();
                    result = h.RenderControl(this.myRepeater);

                    return;

                default:
                    break;
            }

            string customArgFirst = customArg.Split('$')[1];

            string Ids = customArg.Split('$')[0].ToString();
            if (Ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();

            }
            string[] dispIds = Ids.Split(',');
           

        }

        /// <summary>
        /// 导出本地XLS文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {

            // Uses the same date derivation as LoadMainData, including the extra day, so the
            // export matches the list.
            DateTime begindate = DateTime.Parse(BeginDate);
            DateTime enddate = DateTime.Parse(EndDate).AddDays(1);
           
            DataTable dt = statObj.GetChargeItemSaleRankDataList(this.ShopCode,ItemCategory, begindate, enddate, OrderBy);
            //生成导出数据
            DataTable dt_export = new DataTable();
            dt_export.TableName = "商品销售排行";
            // These entries supply only names and captions. Their DataType is the DataColumn
            // default, string, so every exported column is string-typed.
            List<DataColumn> expColumns = new List<DataColumn>(){
                  new DataColumn(){ColumnName="Item_Code",Caption="项目代码"},
                   new DataColumn(){ColumnName="Item_Name",Caption="项目名称"},
                   new DataColumn(){ColumnName="Unit",Caption="单位"},
                   new DataColumn(){ColumnName="TotalCharges",Caption="销售金额"},
                   new DataColumn(){ColumnName="TotalQuantity",Caption="销售数量"}

               };

            foreach (DataColumn col in expColumns)
            {
                DataColumn newCol = new DataColumn();
                newCol.ColumnName = col.ColumnName;
                newCol.DataType = col.DataType;
                newCol.Caption = col.Caption;
                dt_export.Columns.Add(newCol);
            }
            // Copies each source row by column name, so the query result must contain all five
            // names or the indexer throws.
            foreach (DataRow dr in dt.Rows)
            {
                DataRow newdr = dt_export.NewRow();
                foreach (DataColumn col in dt_export.Columns)
                {
                    newdr[col.ColumnName] = dr[col.ColumnName];
                }
                dt_export.Rows.Add(newdr);
            }

            //输出
            List<DataTable> dataTables = new List<DataTable>();
            dataTables.Add(dt_export);
            // Only the one table is exported, with its name passed as the first argument.
            ExcelHelper.ExportToExcel_AspNet(dt_export.TableName, dataTables, "");



        }
        /// <summary>
        /// 唯一关键数据表
        /// </summary>
        protected override Repeater RpMainData
        {
            // Gives the base page the repeater that BindData fills.
            get { return myRepeater; }
        }

        #region 搜索

        /// <summary>
        /// Builds the query string from the raw control values and redirects with endResponse true.
        /// The next request sees issearch=1 and takes Page_Load's query-string branch.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string ddlCategoryValue = ddlCategory.SelectedValue;
            string ddlDateRuleValue = ddlDateRule.SelectedValue;
            string txtBeginDateValue = this.txtBeginDate.Text.Trim();
            string txtEndDateValue = this.txtEndDate.Text.Trim();
            string ddlOrderBy = this.ddlOrderBy.SelectedValue.ToString();

            string url =
                "category=" + ddlCategoryValue +
                "&begindate=" + txtBeginDateValue +
                "&enddate=" + txtEndDateValue +
                "&daterule=" + ddlDateRuleValue +
                "&orderby=" + ddlOrderBy +
                "&issearch=1";

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }


        /// <summary>
        /// 类别改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A category change triggers the same redirect as the search button.
            btnSearch_Click(sender, e);
        }
        /// <summary>
        /// 排序改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A sort change likewise re-runs the search through the redirect.
            btnSearch_Click(sender, e);
        }


        /// <summary>
        /// The first item has an empty value, which Page_Load treats as no category filter. The
        /// remaining items are value Category_Code and text Category_Name, in Category_Code order.
        /// Calling this twice would add duplicate items; Page_Load calls it only on the first
        /// request.
        /// </summary>
        public void LoadChargeItemCategories()
        {
            ddlCategory.Items.Add(new ListItem("项目分类", ""));
            ChargeItemCategoryDict category = new ChargeItemCategoryDict();
            DataTable dt = category.GetDataList("", "Category_Code ASC");
            foreach (DataRow dr in dt.Rows)
            {
                string categoryCode = dr["Category_Code"].ToString();
                string categoryName = dr["Category_Name"].ToString();
                ddlCategory.Items.Add(new ListItem(categoryName, categoryCode));


            }

        }


        #endregion
    }
}
