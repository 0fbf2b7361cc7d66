/*
 * Builds the signed-in member's product sales ranking, with a total amount, and exports it to
 * Excel. On the first GET, Page_Load turns query-string filters into a SQL condition and sort
 * order kept on the page. The search button never queries directly; it redirects with the filters
 * in the query string so that Page_Load rebuilds them. Paging requests reach Act, which reloads
 * the data through LoadMainData and returns the rendered repeater markup. Export runs the same
 * query with the stored condition and order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.Log;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.BizComponents.CommonEntities.Enums;
using System.Globalization;
using PRINENOR.Controls;

namespace PRINENOR.Modules.MyCenter.shop
{
    public partial class product_buy_stat : PRINENOR.Modules.MyCenter.WebBase.BasePage_EditList_NoFresh
    {
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Paging actions reload the data and hand back rpMain's rendered HTML in result. When
            // LoadMainData fails, result already holds its error text, so no rendering is done.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (!LoadMainData())
                {
                    return;
                }
                else
                {
                    this.result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                }
                return;
            }

            // Other actions expect customArg as "ids$op", for example "3,7$del". An argument
            // without a '$' makes arg[1] throw.
            var arg = customArg.Split('$');
            var op = arg[1];
            var ids = arg[0];

            if (ids.Length == 0)
            {
                // An empty id list writes an "ERROR|" prefixed message and ends the response.
                this.Response.Write("ERROR|参数[ids]的长度为0!");
                this.Response.End();
            }

            ids.Split(',');
        }

        #region 导出Excel操作

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // Uses the condition and order stored when the page was loaded, not any unsubmitted
            // values in the filter inputs.
            string sqlCondition = this.SqlCondition;

            DataTable dtbResult = this.statObj.Get_Product_SaleRank_DataList(sqlCondition, OrderBy);


            DataTable excelResultDt = new DataTable();
            excelResultDt.TableName = "商城商品销售排行";

            // These are templates only. Their DataType is never set, so every exported column
            // keeps the default string type.
            var columnArr = new List<DataColumn>
                {
                    new DataColumn{ColumnName="Product_Code",Caption="商品编码"},
                    new DataColumn{ColumnName="Product_Name",Caption="商品名称"},
                    new DataColumn{ColumnName="Unit",Caption="单位"},
                    new DataColumn{ColumnName="TotalCharges",Caption="销售金额"},
                    new DataColumn{ColumnName="TotalQuantity",Caption="销售数量"}
                };

            foreach (var column in columnArr)
            {
                var newColumn = new DataColumn();
                newColumn.ColumnName = column.ColumnName;
                newColumn.DataType = column.DataType;
                newColumn.Caption = column.Caption;

                excelResultDt.Columns.Add(newColumn);
            }

            // Copies values by column name, so the stat result must contain all five columns or
            // the indexer throws.
            foreach (DataRow dr in dtbResult.Rows)
            {
                DataRow newDr = excelResultDt.NewRow();
                foreach (DataColumn dc in excelResultDt.Columns)
                {
                    newDr[dc.ColumnName] = dr[dc.ColumnName];
                }

                excelResultDt.Rows.Add(newDr);
            }

            List<DataTable> list = new List<DataTable>();
            list.Add(excelResultDt);

            ExcelHelper.ExportToExcel_AspNet(excelResultDt.TableName, list, "");
        }

        #endregion

        #region 按条件查询操作

        public void btnSearch_Click(Object sender, EventArgs e)
        {

            string category = ddlCategory.SelectedValue;
            string daterule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            string orderby = ddlOrderBy.SelectedValue;

            // Values are concatenated without URL encoding; dates in yyyy-MM-dd form and plain
            // dropdown values pass through unchanged.
            string queryStr = "category=" + category
                + "&begindate=" + beginDate
                + "&enddate=" + endDate
                + "&daterule=" + daterule
                + "&orderby=" + orderby
                + "&issearch=1";

            // Redirecting with endResponse true stops this postback. The new GET is not a
            // postback, so Page_Load rebuilds the condition from these parameters.
            this.Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + queryStr, true);
        }

        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        #endregion

        protected string ItemCategory
        {
            // Throws if read before Page_Load has stored a value; it persists through ViewState on
            // postbacks.
            get { return this.ViewState["ItemCategory"].ToString(); }
            set { this.ViewState["ItemCategory"] = value; }
        }

        protected string OrderBy
        {
            get { return this.ViewState["OrderBy"].ToString(); }
            set { this.ViewState["OrderBy"] = value; }
        }

        public decimal TotalAmount
        {
            // An unset entry converts to 0.
            get { return Convert.ToDecimal(this.ViewState["TotalAmount"]); }
            set { this.ViewState["TotalAmount"] = value; }
        }

        #region 加载商品栏目

        /// <summary>
        /// 加载商品栏目
        /// </summary>
        public void LoadProductCategories()
        {

        }

        #endregion

        #region 页面加载

        PRINENOR.Modules.Shop.Core.Business.Query.Stat statObj = new PRINENOR.Modules.Shop.Core.Business.Query.Stat();

        private void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                LoadProductCategories();

                // The filter state is built only on the first request. Postbacks such as export
                // and paging reuse the ViewState copies.
                this.IfSearch = true;
                this.ItemCategory = string.Empty;
                this.OrderBy = "TotalCharges DESC,Product_Code ASC";
                this.TotalAmount = 0M;

                // Every query is limited to the current member's rows, and later filters are
                // appended with AND.
                this.SqlCondition = "MemberID='" + this.MemberID + "'";

                // Without issearch the default range is the current month up to today.
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime today = DateTime.Today;
                    DateTime beginDate = new DateTime(today.Year, today.Month, 1);
                    DateTime endDate = DateTime.Today;

                    txtBeginDate.Text = beginDate.ToString("yyyy-MM-dd");
                    txtEndDate.Text = endDate.ToString("yyyy-MM-dd");

                    // The end bound is exclusive and set one day ahead so that today's orders are
                    // included. If today is the 17th, the range runs from the 1st inclusive to the
                    // 18th exclusive.
                    string conditionEndDate = endDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    this.SqlCondition += " AND Create_Date>='" + txtBeginDate.Text + "' AND Create_Date<'" + conditionEndDate + "'";
                }
                else
                {
                    // 搜索模式
                    #region 解析日期格式
                    string beginDate = Request.QueryString["begindate"];
                    // Dates that fail validation are dropped, leaving that side of the range open
                    // and the textbox unchanged.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        // The begin date is re-formatted as a full timestamp, so a date without a
                        // time starts at midnight.
                        this.SqlCondition += " AND Create_Date>='" + DateTime.Parse(beginDate).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                        txtBeginDate.Text = beginDate;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime tempEndTime = DateTime.Parse(endDate);
                        // Adding one day makes the entered end date inclusive, as in the default
                        // range.
                        string conditionEndDate = tempEndTime.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        this.SqlCondition += " AND Create_Date<'" + conditionEndDate + "'";
                        txtEndDate.Text = endDate;
                    }
                    #endregion

                    string daterule = this.context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value, and the resulting
                            // exception is swallowed. The dropdown then stays cleared, and the
                            // daterule value itself never reaches the SQL condition.
                            this.ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch
                        { }
                    }

                    string category = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("category"));
                    int categoryId;
                    // Only an integer category is applied, and it is appended unquoted as a
                    // numeric comparison.
                    if (!string.IsNullOrEmpty(category) && int.TryParse(category, out categoryId))
                    {
                        SqlCondition += " AND Product_Category=" + category;

                        try
                        {
                            this.ddlCategory.ClearSelection();
                            this.ddlCategory.Items.FindByValue(category.ToString()).Selected = true;
                        }
                        catch
                        { }
                    }

                    string orderBy = this.context.GetStringFromQueryString("orderby");
                    orderBy = SecurityHelper.FiltrateSqlInjectionCharacters(orderBy);
                    // Only a value that matches one of ddlOrderBy's items is accepted; anything
                    // else keeps the default order.
                    if (!string.IsNullOrEmpty(orderBy) && this.ddlOrderBy.Items.FindByValue(orderBy) != null)
                    {
                        // Dropdown values use '|' in place of spaces, so "TotalCharges|DESC"
                        // becomes "TotalCharges DESC".
                        this.OrderBy = orderBy.Replace("|", " ");

                        try
                        {
                            this.ddlOrderBy.ClearSelection();
                            this.ddlOrderBy.Items.FindByValue(orderBy).Selected = true;
                        }
                        catch
                        { }
                    }
                }


                if (string.IsNullOrEmpty(this.OrderBy))
                {
                    this.OrderBy = "TotalCharges DESC";
                }
            }
        }

        #endregion


        #region LoadMainData

        private bool LoadMainData()
        {
            
            try
            {
                DataTable dtbResult = this.statObj.Get_Product_SaleRank_DataList(this.SqlCondition, OrderBy);
                if (dtbResult != null && dtbResult.Rows.Count > 0)
                {
                    // SUM over the TotalCharges column gives the grand total. When no rows come
                    // back, the stored total is left as it was, which the first load sets to 0.
                    TotalAmount = Convert.ToDecimal(dtbResult.Compute("SUM(TotalCharges)", ""));
                }

                base.BindData((DataTable)dtbResult);

                return true;
            }
            catch (Exception ex)
            {
                // Any failure is turned into a message in result, and false is returned so that
                // Act skips rendering.
                this.result = "绑定数据时发生异常：" + ex.Message;

                return false;
            }
        }

        #endregion

        /// <summary>
        /// The base page is given rpMain as the repeater to bind.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return this.rpMain; }
        }
    }
}
