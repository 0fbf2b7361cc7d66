/*
 * Lists item sales totals for the current shop over a date range. On the first request, Page_Load
 * builds SqlCondition from the shop code and date bounds, taken either from the current month or
 * from the query string. Data is fetched only when Act receives a paging act: it loads the rows,
 * sums TotalCharges into TotalAmount, binds them and returns the rendered repeater through result.
 * The search button moves the filters into the URL, and the export button sends the same
 * SqlCondition result as an Excel file.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Controls;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Config;
using System.Data.SqlClient;

namespace PRINENOR.Modules.Membershop.leaderquery
{
    /// <summary>
    /// sale_analysis_xiangmuxiaoshou 的摘要说明
    /// </summary>
    public partial class sale_analysis_xiangmuxiaoshou : BasePage_EditList_NoFresh
    {
        /// <summary>
        /// Runs the query shared by the list and the Excel export.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.Query.Stat statObj = new PRINENOR.Modules.Membershop.Core.Business.Query.Stat();

        /// <summary>
        /// Kept in ViewState so it survives postbacks. Before anything is stored,
        /// Convert.ToDecimal(null) makes the getter return 0.
        /// </summary>
        public decimal TotalAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }

        void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // The condition is rebuilt only on the first request and starts from the shop
                // filter alone.
                SqlCondition = "Shop_Code='" + ShopCode + "'";
                TotalAmount = 0;
                string beginDate;
                string endDate;
                if (Request.QueryString["issearch"] == null)
                {
                    //设置条件筛选区的时间范围
                    DateTime nowDate = DateTime.Today;
                    // The default range runs from the first of the current month through today.
                    // For example, on the 17th it covers the 1st to the 17th.
                    DateTime beginDateTime = new DateTime(nowDate.Year, nowDate.Month, 1);
                    DateTime endDateTime = DateTime.Today;
                    this.txtBeginDate.Text = beginDateTime.ToString("yyyy-MM-dd");
                    this.txtEndDate.Text = endDateTime.ToString("yyyy-MM-dd");
                    // InvariantCulture keeps the yyyy-MM-dd text fixed whatever the request
                    // culture is.
                    beginDate = beginDateTime.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The upper bound is the day after the end date and is used with '<'. An end
                    // date of the 15th gives Operate_Date < the 16th, so records at any time on
                    // the 15th are included.
                    endDate = endDateTime.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                    this.SqlCondition += " AND Operate_Date>='" + beginDate + "' AND Operate_Date<'" + endDate + "'";
                }
                else
                {

                    //设置条件筛选区的搜索条件/显示
                    beginDate = Request.QueryString["begindate"];
                    // Each bound is added only when it is present and parses as a date. Otherwise
                    // that side of the range stays open.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        string begindateStr = DateTime.Parse(beginDate).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Operate_Date>='" + begindateStr + "'";
                        // The text box shows the query-string value as given, not the reformatted
                        // one.
                        this.txtBeginDate.Text = beginDate;
                    }
                    endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {

                        DateTime endDay = DateTime.Parse(endDate);
                        // As with the default range, the next day is the exclusive upper bound.
                        string enddateStr = endDay.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Operate_Date<'" + enddateStr + "'";
                        this.txtEndDate.Text = endDate;
                    }
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        // FindByValue returns null for a value that is not in the list. Setting
                        // Selected then throws, and the catch leaves the list with nothing
                        // selected after ClearSelection.
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                }

            }

        }

        private bool LoadMainData()
        {
            try
            {
                //数据源
                DataTable dtbData = this.statObj.Get_Xiangmuxiaoshou_DataList(this.SqlCondition);
                // The sum is taken only when rows exist. With no rows, TotalAmount keeps its
                // earlier value, which is 0 after the first load.
                if (dtbData != null && dtbData.Rows.Count > 0)
                {
                    this.TotalAmount = Convert.ToDecimal(dtbData.Compute("SUM(TotalCharges)", ""));
                }
                //绑定数据
                base.BindData(dtbData);
                return true;
            }
            catch (Exception ex)
            {
                // The message goes back through result, and the caller stops before rendering.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Paging acts reload the data and return the repeater's rendered HTML in result.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                //载入数据（若载入数据失败则返回）
                if (!this.LoadMainData()) return;
                result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                return;
            }
            // Any other act expects customArg in the form "ids$pageState".
            string pageState = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            // Empty ids make the request end with an ERROR-prefixed text response.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            DataTable dtbData = this.statObj.Get_Xiangmuxiaoshou_DataList(this.SqlCondition);
            DataTable dtbExport = new DataTable();
            dtbExport.TableName = "项目销售收入";
            // This list fixes the export's columns, their order and their captions. Every name
            // must exist in the query result, or the row copy below fails.
            foreach (DataColumn dc in new List<DataColumn>() {
                new DataColumn(){ ColumnName="Category_Name" ,Caption="分类名称"}
                ,new DataColumn(){ ColumnName="Item_Code" ,Caption="项目编码"}
                ,new DataColumn(){ ColumnName="Item_Name" ,Caption="项目名称"}
                ,new DataColumn(){ ColumnName="Unit" ,Caption="单位"}
                ,new DataColumn(){ ColumnName="TotalCharges" ,Caption="销售金额"}
                , new DataColumn(){ ColumnName="TotalQuantity" ,Caption="销售数量"}
            })
            {
                DataColumn dataColumnNew = new DataColumn();
                dataColumnNew.ColumnName = dc.ColumnName;
                // The template columns never set a type, so each export column keeps DataColumn's
                // default string type.
                dataColumnNew.DataType = dc.DataType;
                dataColumnNew.Caption = dc.Caption;
                dtbExport.Columns.Add(dataColumnNew);
            }
            // Only the listed columns are copied, one row at a time.
            foreach (DataRow drr in dtbData.Rows)
            {
                DataRow drNew = dtbExport.NewRow();
                foreach (DataColumn dc in dtbExport.Columns)
                {
                    drNew[dc.ColumnName] = drr[dc.ColumnName];
                }
                dtbExport.Rows.Add(drNew);
            }
            List<DataTable> listDtb = new List<DataTable>();
            listDtb.Add(dtbExport);
            // The table name serves as the export name, and a one-table list is passed.
            ExcelHelper.ExportToExcel_AspNet(dtbExport.TableName, listDtb, "");
        }

        /// <summary>
        /// Gives the base class the repeater it binds and renders.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return this.rpMain; }
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();
            // Setting issearch=1 sends the next Page_Load through the query-string branch, which
            // rebuilds SqlCondition from these values.
            string urlSearchPara = "begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";
            // Passing true ends the current response after the redirect.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlSearchPara, true);
        }
    }
}
