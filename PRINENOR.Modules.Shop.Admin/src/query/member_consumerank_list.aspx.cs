/*
 * Shows a date-filtered member consumption ranking. On the first request, Page_Load derives a SQL
 * condition string from either the current month or the begindate/enddate query values and stores
 * it in SqlCondition. Act serves the paging actions: it loads rows from Stat with that condition,
 * binds the repeater and returns the rendered markup through result. The search button only
 * redirects with the form values, so every filter change passes through Page_Load again. The Excel
 * export re-queries with the same condition.
 */
using System;
using System.Data;

using PRINENOR.FX.Core;

using PRINENOR.Modules.Shop.Core.Business.Query;



namespace PRINENOR.Modules.Shop.admin.query
{
    public partial class member_consumerank_list : PRINENOR.Modules.Shop.WebBase.BasePage_EditList_NoFresh
    {
        /// <summary>
        /// Data access object for the consumption ranking; created per page instance.
        /// </summary>
        Stat statObj = new Stat();

        private void Page_Load(object sender, System.EventArgs e)
        {
            // The filter is configured only when the request is not a postback.
            if (!Page.IsPostBack)
            {
                IfSearch = true;

                // "1>0" matches every row and lets each added clause start with " AND ".
                SqlCondition = "1>0";
                // Without issearch the page was opened directly, so the range defaults to the
                // first of this month through today.
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime now = DateTime.Today;
                    DateTime begindate = new DateTime(now.Year, now.Month, 1);
                    DateTime enddate = DateTime.Today;
                    txtBeginDate.Text = begindate.ToString("yyyy-MM-dd");
                    txtEndDate.Text = enddate.ToString("yyyy-MM-dd");

                    // Exclusive upper bound one day after the end date, so the whole end day is
                    // inside the range.
                    string enddate_str = enddate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The lower bound reuses the text box value, which was just formatted as
                    // yyyy-MM-dd.
                    SqlCondition += " AND Create_Date>='" + txtBeginDate.Text + "' AND Create_Date<'" + enddate_str + "'";
                }
                else
                {
                    // A bound is added only if the parameter exists and parses as a date;
                    // otherwise that side stays unbounded.
                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate))
                        if (PRINENOR.Utils.DataValidator.IsDateTime(begindate))
                        {
                            // Normalised to invariant yyyy-MM-dd for the SQL literal; the text box
                            // shows the raw parameter.
                            string begindate_str = DateTime.Parse(begindate).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                            SqlCondition += " AND Create_Date>='" + begindate_str + "'";
                            txtBeginDate.Text = begindate;
                        }
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate))
                        if (PRINENOR.Utils.DataValidator.IsDateTime(enddate))
                        {
                            DateTime enddate_time = DateTime.Parse(enddate);
                            // Adding one day keeps the end day inclusive under the strict
                            // less-than comparison.
                            string enddate_str = enddate_time.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                            SqlCondition += " AND Create_Date<'" + enddate_str + "'";
                            txtEndDate.Text = enddate;
                        }
                    // daterule affects only which dropdown item is selected, not the query.
                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            // An unknown value makes FindByValue return null; the exception is
                            // caught and the list is left with nothing selected.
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
                // Unlike the brand ranking, no total is computed here; the rows are bound as
                // returned.
                DataTable dtbMainData = statObj.Get_Member_ConsumeRank_DataList(SqlCondition);
                BindData(dtbMainData);
                return true;
            }
            catch (Exception ex)
            {
                // The exception message goes into result and false is returned, so Act renders
                // nothing.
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
        /// PageTo and CompletePageTo both reload all rows and return the repeater HTML in result.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // Returning early preserves the error text already placed in result.
                if (!LoadMainData())
                    return;
                //根据需要进行渲染
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
            }
            else
            {
                string ids = customArg.Split('$')[1];
                string custom = customArg.Split('$')[0];
                // For other actions customArg is split on '$'; an empty first segment writes an
                // ERROR line and ends the response.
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
        /// Rebuilds the ranking from SqlCondition and exports member ID, name and consumption total
        /// under display captions.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            DataTable dtb_source = statObj.Get_Member_ConsumeRank_DataList(SqlCondition);
            {
                DataTable dtb_export = new DataTable();
                dtb_export.TableName = "会员消费排行";

                System.Collections.Generic.List<DataColumn> destColumns = new System.Collections.Generic.List<DataColumn>();
                destColumns.Add(new DataColumn { ColumnName = "MemberID", Caption = "会员ID" });
                destColumns.Add(new DataColumn { ColumnName = "Member_Name", Caption = "会员姓名" });
                destColumns.Add(new DataColumn { ColumnName = "TotalConsumes", Caption = "消费金额" });


                foreach (DataColumn dcExport in destColumns)
                {
                    // New columns are created from the templates' name and caption, so their
                    // DataType is the default string.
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
                        // The source must provide every export column by name, or the indexer
                        // throws.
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
        /// Redirects to this same page with issearch=1 and the entered values, so Page_Load
        /// rebuilds the filter; true ends the current response.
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
