/*
 * Builds a date-filtered brand sales ranking page. On the first request, Page_Load turns either
 * the current month or the begindate/enddate query values into a SQL condition string held in
 * SqlCondition. Act handles the paging actions: it loads the ranking rows from Stat with that
 * condition, sums TotalCharges into TotalAmount, binds the repeater and returns its rendered HTML
 * in result. btnSearch_Click never queries. It redirects back with the form values so that
 * Page_Load rebuilds the condition, and the export handler reuses the same condition.
 */
using System;
using System.Data;

using PRINENOR.FX.Core;

using PRINENOR.Modules.Shop.Core.Business.Query;



namespace PRINENOR.Modules.Shop.admin.query
{
    public partial class brand_salerank_list : PRINENOR.Modules.Shop.WebBase.BasePage_EditList_NoFresh
    {
        /// <summary>
        /// Data access object for the ranking queries; each page instance creates its own.
        /// </summary>
        Stat statObj = new Stat();
        /// <summary>
        /// Sum of TotalCharges, kept in ViewState so it survives postbacks; Convert.ToDecimal of a
        /// missing entry yields 0, so it reads 0 until a load with rows sets it.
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

        private void Page_Load(object sender, System.EventArgs e)
        {
            // The filter is set up only on a non-postback request.
            if (!Page.IsPostBack)
            {
                IfSearch = true;

                // Always-true seed, so that every later clause can be appended with a leading "
                // AND ".
                SqlCondition = "1>0";
                // No issearch key means a fresh visit rather than the redirect from
                // btnSearch_Click, so the range defaults to month-to-date.
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime now = DateTime.Today;
                    DateTime begindate = new DateTime(now.Year, now.Month, 1);
                    DateTime enddate = DateTime.Today;
                    txtBeginDate.Text = begindate.ToString("yyyy-MM-dd");
                    txtEndDate.Text = enddate.ToString("yyyy-MM-dd");

                    // The upper bound is exclusive and one day past the end date, so orders made
                    // at any time on the end day are counted: an end of day N becomes Create_Date
                    // < day N+1.
                    string enddate_str = enddate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // txtBeginDate.Text was just set in yyyy-MM-dd form, so it doubles as the
                    // lower-bound literal.
                    SqlCondition += " AND Create_Date>='" + txtBeginDate.Text + "' AND Create_Date<'" + enddate_str + "'";
                }
                else
                {
                    // Each bound is added only when present and parseable as a date; a missing or
                    // invalid value leaves that side of the range open.
                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate))
                        if (PRINENOR.Utils.DataValidator.IsDateTime(begindate))
                        {
                            // The value is reformatted with the invariant culture so the SQL
                            // literal is always yyyy-MM-dd, while the text box keeps the value as
                            // typed.
                            string begindate_str = DateTime.Parse(begindate).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                            SqlCondition += " AND Create_Date>='" + begindate_str + "'";
                            txtBeginDate.Text = begindate;
                        }
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate))
                        if (PRINENOR.Utils.DataValidator.IsDateTime(enddate))
                        {
                            DateTime enddate_time = DateTime.Parse(enddate);
                            // Same one-day shift as the default branch, keeping the end day
                            // inclusive.
                            string enddate_str = enddate_time.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                            SqlCondition += " AND Create_Date<'" + enddate_str + "'";
                            txtEndDate.Text = enddate;
                        }
                    // daterule only restores the dropdown selection; it adds nothing to
                    // SqlCondition.
                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value, and the resulting
                            // exception is swallowed, leaving no item selected after
                            // ClearSelection.
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch
                        { }
                    }
                }
            }
        }
        private bool LoadMainData()
        {
            try
            {
                DataTable dtbMainData = statObj.Get_Brand_SaleRank_DataList(SqlCondition);
                if (dtbMainData != null && dtbMainData.Rows.Count>0)
                {
                    // The sum is computed only when there are rows; otherwise TotalAmount keeps
                    // its earlier ViewState value.
                    TotalAmount = Convert.ToDecimal(dtbMainData.Compute("SUM(TotalCharges)", ""));
                }
                BindData(dtbMainData);
                return true;
            }
            catch (Exception ex)
            {
                // Errors are reported through result instead of thrown, and false tells Act to
                // skip rendering.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        #region 实现父类

        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return rpMain; }
        }

        /// <summary>
        /// Paging actions reload the full data set and send back the repeater's rendered HTML in
        /// result.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // On failure result already holds the error text, so returning keeps it from being
                // overwritten.
                if (!LoadMainData())
                    return;
                //根据需要进行渲染
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
            }
            else
            {
                string ids = customArg.Split('$')[1];
                string custom = customArg.Split('$')[0];
                // Any other action expects customArg in "first$second" form; an empty first part
                // writes an ERROR line and ends the response.
                if (custom.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] arr_ids = custom.Split(',');
            }
        }

        #endregion
        /// <summary>
        /// Reruns the ranking query with the current condition and exports three fixed columns,
        /// captioned for the sheet, as one worksheet table.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            DataTable dtb_source = statObj.Get_Brand_SaleRank_DataList(SqlCondition);
            {
                DataTable dtb_export = new DataTable();
                dtb_export.TableName = "品牌销售排行";

                System.Collections.Generic.List<DataColumn> destColumns = new System.Collections.Generic.List<DataColumn>();
                destColumns.Add(new DataColumn { ColumnName = "Brand_ID", Caption = "品牌ID" });
                destColumns.Add(new DataColumn { ColumnName = "Brand_Name", Caption = "品牌名称" });
                destColumns.Add(new DataColumn { ColumnName = "TotalCharges", Caption = "销售金额" });


                foreach (DataColumn dcExport in destColumns)
                {
                    // The template columns carry only name and caption, so each export column
                    // keeps the default string DataType.
                    DataColumn c = new DataColumn();
                    c.ColumnName = dcExport.ColumnName;
                    c.DataType = dcExport.DataType;
                    c.Caption = dcExport.Caption;
                    dtb_export.Columns.Add(c);
                }

                foreach (DataRow dr_source in dtb_source.Rows)
                {
                    DataRow dr_export = dtb_export.NewRow();
                    foreach (DataColumn c in dtb_export.Columns)
                    {
                        // Copying by name requires the source table to contain all three columns,
                        // or the indexer throws.
                        dr_export[c.ColumnName] = dr_source[c.ColumnName];
                    }

                    dtb_export.Rows.Add(dr_export);
                }

                System.Collections.Generic.List<DataTable> destTableList = new System.Collections.Generic.List<DataTable>();
                destTableList.Add(dtb_export);

                PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(dtb_export.TableName, destTableList, "");
            }
        }
        /// <summary>
        /// Sends the form values through the query string with issearch=1, so that Page_Load takes
        /// its query-string branch; passing true ends the current response.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string daterule = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();
            string param = "begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=1";
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + param, true);

           
        }
    }
}
