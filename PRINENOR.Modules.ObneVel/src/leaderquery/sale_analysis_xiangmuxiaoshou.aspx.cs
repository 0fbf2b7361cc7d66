/*
 * Lists per-shop rows from Stat.Get_Xiangmuxiaoshou_DataList for a date range and can export them
 * to Excel. Page_Load only builds the filter into the base class's SqlCondition on the first GET;
 * it loads no data. Rows are loaded when Act receives "PageTo" or "CompletePageTo". Act then runs
 * LoadMainData, which sums TotalCharges into the ViewState-backed TotalAmount and binds through
 * BindData, and returns the rendered repeater HTML in result. Both Act and the export handler read
 * SqlCondition, so they depend on the filter Page_Load built. btnSearch_Click redirects with the
 * form values so that a new GET rebuilds that filter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.leaderquery
{
    public class sale_analysis_xiangmuxiaoshou : BasePage_EditList_NoFresh
    {
        #region 页面控件
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater myRepeater;
        #endregion

        #region 数据对象
        private PRINENOR.Modules.ObneVel.Core.Business.Query.Stat statObj = new PRINENOR.Modules.ObneVel.Core.Business.Query.Stat();
        public decimal TotalAmount
        {
            get
            {
                // A null ViewState entry converts to 0, so the total reads as 0 until it is set.
                return Convert.ToDecimal(ViewState["TotalAmount"]);
            }
            set
            {
                ViewState["TotalAmount"] = value;
            }
        }
        #endregion

        #region  页面加载和事件响应

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Act and lbnExportToExcel_Click query with SqlCondition, so this is the filter
                // they use. It starts with the shop and gains date bounds below.
                this.SqlCondition = "Shop_Code='" + this.ShopCode + "'";
                TotalAmount = 0;
                if (Request.QueryString["issearch"] == null)//没有查询
                {
                    // The default range is the seven days ending today, with the upper bound at
                    // the start of tomorrow so all of today is included.
                    DateTime begindate = DateTime.Today.AddDays(-6);
                    DateTime enddate = DateTime.Today;
                    this.txtBeginDate.Text = begindate.ToString("yyyy-MM-dd");
                    this.txtEndDate.Text = enddate.ToString("yyyy-MM-dd");
                    //构造开始日期和结束日期
                    string BeginDate = begindate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    string EndDate = enddate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Operate_Date>'" + BeginDate + "' AND Operate_Date<'" + EndDate + "'";
                }
                else
                {
                    //开始日期
                    string  strDataValue = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(strDataValue) && DataValidator.IsDateTime(strDataValue))
                    {
                        DateTime dtBegin = DateTime.Parse(strDataValue);
                        // The begin bound keeps a time part (midnight for a date-only value). An
                        // absent or invalid begindate adds no lower bound.
                        this.SqlCondition += " AND Operate_Date>'" + dtBegin.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                        this.txtBeginDate.Text = strDataValue;
                    }
                    //结束日期
                    strDataValue = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strDataValue) && DataValidator.IsDateTime(strDataValue))
                    {
                        DateTime dt = DateTime.Parse(strDataValue);
                        // Adding one day and using strict less-than includes the whole end day.
                        string newEndDate = dt.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Operate_Date<'" + newEndDate + "'";
                        this.txtEndDate.Text = strDataValue;
                    }

                    //日期规则
                    string strDaterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(strDaterule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            // An unknown value makes FindByValue return null. The exception is
                            // swallowed and the list is left with no selection.
                            this.ddlDateRule.Items.FindByValue(strDaterule).Selected = true;
                        }
                        catch { }
                    }
                }

            }
        }
        #endregion


        #region 模拟异步请求的方法

        /// <summary>
        /// 模拟异步请求的服务端方法
        /// </summary>
        /// <param name="actName">请求标志</param>
        /// <param name="customArg">请求的带参数str</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            switch (actName)
            {
                case "PageTo":
                case "CompletePageTo":
                    {   //跳转到指定的页
                        // When loading fails, result already holds the error text set by
                        // LoadMainData, and returning here skips the rendering.
                        if (!LoadMainData())
                        {
                            return;
                        }
                        PRINENOR.Utils.Control ctl = new PRINENOR.Utils.Control();
                        // The bound repeater is rendered to a markup string and stored in result
                        // rather than written to the response here.
                        result = ctl.RenderControl(this.myRepeater);
                    }
                    break;
                
                default:
                    //处理数据
                    string id2 = customArg.Split(new char[] { '$' })[1];
                    string strDelId = customArg.Split(new char[] { '$' })[0];
                    // An empty id part writes an ERROR| message, and Response.End stops the
                    // request.
                    if (strDelId.Length == 0)
                    {
                        Response.Write("ERROR|参数[ids]的长度为0!");
                        Response.End();
                    }
                    string[] ids = strDelId.Split(new char[] { ',' });
                    
                    break;

            }
        }
        #endregion

        #region 具体操作

        /// <summary>
        /// 加载主数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData()
        {
            try
            {
                // Any failure in the query, the sum or BindData is caught and turned into result
                // text. Returning false stops Act from rendering.
                DataTable dtData = statObj.Get_Xiangmuxiaoshou_DataList(this.SqlCondition);
                if (dtData != null && dtData.Rows.Count > 0)
                {
                    // Compute adds TotalCharges over all rows; for example, 12.00 and 3.50 give
                    // 15.50. With no rows, TotalAmount keeps the value it had. A sum over only
                    // null values returns DBNull, which Convert.ToDecimal rejects, and the catch
                    // then reports it.
                    this.TotalAmount = Convert.ToDecimal(dtData.Compute("SUM(TotalCharges)", ""));
                }
                // BindData comes from the base class and is called even for a null or empty table.
                this.BindData(dtData);
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 导出为Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // This uses the same SqlCondition as the on-screen list, so the export covers the rows
            // that were searched.
            DataTable dtbSource = statObj.Get_Xiangmuxiaoshou_DataList(this.SqlCondition);

            DataTable realtable = new DataTable();
            realtable.TableName = "项目销售收入";
            // Each column keeps only its name and caption. DataType stays at the DataColumn
            // default of string, so copied numbers such as TotalCharges are stored as text in the
            // export table.
            List<DataColumn> columnlist = new List<DataColumn>() 
            {
                new DataColumn(){ ColumnName = "Category_Name", Caption="分类名称" },
                new DataColumn(){ ColumnName = "Item_Code", Caption="项目代码" },
                new DataColumn(){ ColumnName = "Item_Name", Caption="项目名称" },
                new DataColumn(){ ColumnName = "Unit", Caption="单位" },
                new DataColumn(){ ColumnName = "TotalCharges", Caption="销售金额" },
                new DataColumn(){ ColumnName = "TotalQuantity", Caption="销售数量" }

            };
            foreach (DataColumn sourcecolumn in columnlist)
            {
                DataColumn column = new DataColumn();
                column.ColumnName = sourcecolumn.ColumnName;
                column.DataType = sourcecolumn.DataType;
                column.Caption = sourcecolumn.Caption;
                realtable.Columns.Add(column);
            }
            // Every source row must have all six column names, or the indexer throws. Any other
            // source columns are left out of the export.
            foreach (DataRow dr in dtbSource.Rows)
            {
                DataRow newrow = realtable.NewRow();
                foreach (DataColumn realcolumn in realtable.Columns)
                {
                    newrow[realcolumn.ColumnName] = dr[realcolumn.ColumnName];
                }
                realtable.Rows.Add(newrow);
            }
            //文件名
            string filename = realtable.TableName;
            List<DataTable> myalllist = new List<DataTable>();
            myalllist.Add(realtable);
            // The table name is passed as the export file name.
            ExcelHelper.ExportToExcel_AspNet(filename, myalllist, "");
        }

        #endregion

        /// <summary>
        /// 基类BasePage_List会用到这个属性
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return this.myRepeater;
            }
        }


        public void btnSearch_Click(object sender, EventArgs e)
        {
            //$ddldaterule,txtbegindate,txtenddate

            string daterule = this.ddlDateRule.SelectedValue;
            string begindate = this.txtBeginDate.Text.Trim();
            string enddate = this.txtEndDate.Text.Trim();
            // This is the same redirect as the other search handlers: the values come back through
            // the query string with issearch=1, and true ends this request.
            string par = "begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=1";
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + par, true);
        }


    }
}
