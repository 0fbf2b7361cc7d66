/*
 * Shows a sales ranking of charge items for the current shop, filtered by category and a date
 * range and sorted by a chosen column. On first load Page_Load fills the category list and sets
 * the filters into ViewState-backed properties, either from defaults (first of the current month
 * to today) or from the query string that btnSearch_Click builds. Act then calls LoadMainData,
 * which queries Stat with those properties, sums TotalCharges into TotalAmount and renders the
 * repeater to HTML in result. The Excel export runs the same query from the stored properties and
 * copies five columns into a new table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;

using Core = PRINENOR.Modules.ObneVel.Core;
using Enums = PRINENOR.Modules.ObneVel.Core.Enums;
using Query = PRINENOR.Modules.ObneVel.Core.Business.Query;
using Model = PRINENOR.Modules.ObneVel.Core.Model.Goods;

using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.leaderquery
{
    public partial class chargeitem_salerank_list : BasePage_EditList_NoFresh
    {
        /// <summary>
        /// Start of the range as text. The getter calls ToString on the ViewState entry, so the
        /// entry must be set before LoadMainData or the export parses it; Page_Load sets it on
        /// every first-load path.
        /// </summary>
        protected string BeginDate
        {
            get { return this.ViewState["BeginDate"].ToString(); }
            set { this.ViewState["BeginDate"] = value; }
        }

        /// <summary>
        /// End of the range, inclusive by day. LoadMainData and the export add one day after
        /// parsing it.
        /// </summary>
        protected string EndDate
        {
            get { return this.ViewState["EndDate"].ToString(); }
            set { this.ViewState["EndDate"] = value; }
        }

        /// <summary>
        /// Category code filter. An empty string means no category, which matches the empty value
        /// of the placeholder item in ddlCategory.
        /// </summary>
        protected string ItemCategory
        {
            get { return this.ViewState["ItemCategory"].ToString(); }
            set { this.ViewState["ItemCategory"] = value; }
        }

        /// <summary>
        /// Sort clause passed straight to the query as a column and a direction, for example
        /// TotalCharges DESC.
        /// </summary>
        protected string OrderBy
        {
            get { return this.ViewState["OrderBy"].ToString(); }
            set { this.ViewState["OrderBy"] = value; }
        }

        /// <summary>
        /// Sum of TotalCharges over the returned rows. A missing ViewState entry converts to 0.
        /// </summary>
        public decimal TotalAmount
        {          
            get { return Convert.ToDecimal(this.ViewState["TotalAmount"]); }
            set { this.ViewState["TotalAmount"] = value; }
        }

        /// <summary>
        /// Query object shared by LoadMainData and the export.
        /// </summary>
        Query.Stat statObj = new Query.Stat();

        private void Page_Load(object sender, EventArgs e)
        {
            // Filters are read only on the first request. Postbacks rely on the values already
            // kept in ViewState.
            if (!Page.IsPostBack)
            {
                // ddlCategory must be filled before the searched branch below tries to select an
                // item in it.
                LoadChargeItemCategories();

                IfSearch = true;
                // Defaults are stored first, so ItemCategory, OrderBy and TotalAmount have values
                // even when the branch below does not set them.
                ItemCategory = string.Empty;
                OrderBy = string.Empty;
                TotalAmount = 0;

                DateTime today, thisday, tmpday;
                string begindate, enddate, daterule, category, orderby;

                // 如果未检索
                if (Request.QueryString["issearch"] == null)
                {
                    // No issearch parameter means a fresh visit. The range becomes the first day
                    // of the current month through today, sorted by TotalCharges descending.
                    today = DateTime.Today;
                    thisday = new DateTime(today.Year,today.Month,1);
                    tmpday = DateTime.Today;
                    
                    // The chained assignment keeps the text box and the ViewState value the same.
                    // Invariant culture keeps the yyyy-MM-dd form independent of the server
                    // locale.
                    txtBeginDate.Text = BeginDate = thisday.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    txtEndDate.Text = EndDate = tmpday.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    OrderBy = "TotalCharges DESC";
                }
                else //如果已检索
                {
                    begindate = Request.QueryString["begindate"];
                    // If begindate is absent or invalid, the text box is left empty and the range
                    // starts at 1900-01-01.
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        txtBeginDate.Text = begindate;
                        BeginDate = begindate;
                    }
                    else
                    {
                        BeginDate = "1900-01-01";
                    }

                    enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        txtEndDate.Text = enddate;
                        EndDate = enddate;
                    }
                    else
                    {
                        // If enddate is missing or invalid, the range ends today.
                        EndDate = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    }

                    daterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value. The dereference then
                            // throws, and the empty catch leaves the list with no selection after
                            // ClearSelection.
                            this.ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                    }

                    // The filtered category is stored as the query filter and is also used as the
                    // item to select.
                    category = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                    if (!string.IsNullOrEmpty(category))
                    {
                        ItemCategory = category;
                        try
                        {
                            this.ddlCategory.ClearSelection();
                            this.ddlCategory.Items.FindByValue(category.ToString()).Selected = true;
                        }
                        catch { }
                    }

                    orderby = context.GetStringFromQueryString("orderby");
                    orderby = SecurityHelper.FiltrateSqlInjectionCharacters(orderby);
                    // The sort value is accepted only if it matches an existing ddlOrderBy item.
                    // Otherwise OrderBy stays empty and the fallback below applies.
                    if (!string.IsNullOrEmpty(orderby) && this.ddlOrderBy.Items.FindByValue(orderby) != null)
                    {
                        // Item values use a pipe between the column and the direction, so a value
                        // such as TotalCharges|DESC becomes TotalCharges DESC.
                        OrderBy = orderby.Replace("|", " ");
                        try
                        {
                            this.ddlOrderBy.ClearSelection();
                            this.ddlOrderBy.Items.FindByValue(orderby).Selected = true;
                        }
                        catch { }
                    }
                }

                // Covers a searched request with no valid orderby, so the query always receives a
                // sort clause.
                if (string.IsNullOrEmpty(OrderBy))
                {
                    OrderBy = "TotalCharges DESC";
                }
            }
        }

        
        /// <summary>
        /// 装载主窗体数据。
        /// </summary>
        /// <returns>装载成功否</returns>
        private bool LoadMainData()
        {                  
            // Any parse, query or sum error is caught and reported as text in result. The false
            // return tells Act to skip rendering.
            try 
	        {
                DateTime from_date = DateTime.Parse(this.BeginDate);
                // Adding one day turns the inclusive end date into the following midnight: an end
                // date D is passed as D+1 at 00:00.
                DateTime to_date = DateTime.Parse(this.EndDate).AddDays(1);
                // 如果为A版或者B版或者C版，则将起始时间和截止时间set为空
                if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "1" || PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "2" || PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "3")
                {
                    // For these SoftLevel values, both bounds are replaced by DateHelper.NULL_DATE
                    // instead of the chosen range.
                    from_date = DateHelper.NULL_DATE;
                    to_date = DateHelper.NULL_DATE;
                }
                DataTable dtbResult = statObj.GetChargeItemSaleRankDataList(base.ShopCode, ItemCategory, from_date, to_date, OrderBy);

                if (dtbResult != null && dtbResult.Rows.Count > 0)
                {
                    // DataTable.Compute sums the TotalCharges column over all rows. With no rows,
                    // TotalAmount keeps its earlier value, which is 0 after the first load.
                    TotalAmount = Convert.ToDecimal(dtbResult.Compute("SUM(TotalCharges)", ""));
                }

                // BindData is called even when the result is null or empty.
                base.BindData(dtbResult);
                return true;
	        }
	        catch (Exception ex)
	        {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
	        }
        }

        #region --------------------操作响应处理（在此加入操作名）--------------------

        /// <summary>
        /// PageTo and CompletePageTo both reload and render the list. Rendering happens only after
        /// a successful load, so result holds either the HTML or the error text from LoadMainData.
        /// </summary>
        protected override void Act(string actName, string customArg,string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {               
                bool loaded = LoadMainData();
                if (loaded == false) 
                {                    
                    return ;
                }

                this.result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
            }
            else 
            {               
                // Other actions expect customArg in the form ids$data. Without a $, the index 1
                // lookup throws IndexOutOfRangeException.
                string data = customArg.Split(new char[] { '$' })[1];
                string ids = customArg.Split(new char[] { '$' })[0];
                if (ids.Length == 0)
                {
                    // An empty id part is answered with a message prefixed ERROR| and the response
                    // is ended.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                    return;
                }

                string[] owner_array = ids.Split(new char[] { ',' });
            }
        }
        
        /// <summary>
        /// Packs the current control values into the query string with issearch=1 and redirects to
        /// this page, so the next first load takes the searched branch of Page_Load. The true
        /// argument ends the current response.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string category = this.ddlCategory.SelectedValue;
            string daterule = this.ddlDateRule.SelectedValue;
            string begindate = this.txtBeginDate.Text.Trim();
            string enddate = this.txtEndDate.Text.Trim();
            string orderby = this.ddlOrderBy.SelectedValue;

            string para;
            para = string.Format("category={0}&begindate={1}&enddate={2}&daterule={3}&orderby={4}&issearch=1",
                category, begindate, enddate, daterule,orderby);

            // 带检索参数重新加载页面
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + para, true);
        }

        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the category reruns the search with all current filter values.
            btnSearch_Click(sender, e);
        }

        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the sort order reruns the search with all current filter values.
            btnSearch_Click(sender, e);
        }

        #endregion

        /// <summary>
        /// Adds a placeholder with an empty value first, then one item per category ordered by
        /// Category_Code, using the code as the value and the name as the text.
        /// </summary>
        public void LoadChargeItemCategories()
        {
            this.ddlCategory.Items.Add(new ListItem("项目分类", ""));

            DataTable dtb = new Core.Business.Goods.ChargeItemCategoryDict().GetDataList("", "Category_Code ASC");
            foreach (DataRow dr in dtb.Rows)
            {
                string key = dr["Category_Code"].ToString();
                string txt = dr["Category_Name"].ToString();
                ddlCategory.Items.Add(new ListItem(txt, key));
            }
        }

        #region --------------------数据导出Excel--------------------
        /// <summary>
        /// 需要重载的获取主要数据的方法属性，在【导出Excel】功能实现使用。
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }

        /// <summary>
        /// 导出Excel按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // Rebuilds the query from the ViewState filters, so the export matches the last search
            // and not any unsubmitted edits in the controls.
            DateTime from_date = DateTime.Parse(this.BeginDate);
            DateTime to_date = DateTime.Parse(this.EndDate).AddDays(1);
            DataTable rawData = statObj.GetChargeItemSaleRankDataList(base.ShopCode, this.ItemCategory, from_date, to_date, this.OrderBy);

            // 定义需要导出的数据表(若脱离页面，须自行处理)
            DataTable dtbExport = new DataTable();
            dtbExport.TableName = "商品销售排行";

            // 配置项目代码,和在界面上显示的内容标题
            dtbExport.Columns.AddRange(new List<DataColumn>(){ 
                new DataColumn() { ColumnName="Item_Code",Caption="项目代码"},
                new DataColumn() { ColumnName="Item_Name",Caption="项目名称"},
                new DataColumn() { ColumnName="Unit",Caption="单位" },
                new DataColumn() { ColumnName="TotalCharges",Caption="销售金额"},
                new DataColumn() { ColumnName="TotalQuantity",Caption="销售数量" }
            }.ToArray());

            // 复制数据行
            foreach (DataRow dr in rawData.Rows)
            {
                // Only the five export columns are copied, by name. Each must exist in the query
                // result, or the row indexer throws.
                DataRow drNew = dtbExport.NewRow();
                foreach (DataColumn col in dtbExport.Columns)
                {
                    drNew[col.ColumnName] = dr[col.ColumnName];
                }
                dtbExport.Rows.Add(drNew);
            }

            List<DataTable> dtbs = new List<DataTable>();
            dtbs.Add(dtbExport);

            // The table is passed in a one-element list, with its TableName also given as the
            // first argument.
            ExcelHelper.ExportToExcel_AspNet(dtbExport.TableName, dtbs, "");
        }
        #endregion
    }
}
