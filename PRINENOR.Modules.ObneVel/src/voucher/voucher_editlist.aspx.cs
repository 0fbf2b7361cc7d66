/*
 * Serves a paged voucher list. On the first GET it turns query-string filters into a SQL condition
 * held in SqlCondition: a keyword on Voucher_Name and a Create_Date range. It then stores the
 * matching row count in RdCnt. Later calls reach Act, which loads one page of rows under that same
 * condition and returns the rendered repeater as the result string, or deletes a single voucher by
 * id. The search button never filters directly; it rebuilds the query string and redirects to this
 * page, so every filter change runs through Page_Load again. The spreadsheet export reads
 * SqlCondition without paging.
 */
using System;
using System.Data;
using System.Collections.Generic;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using System.Globalization;

namespace PRINENOR.Modules.ObneVel.voucher
{
    public class voucher_editlist : PRINENOR.Modules.ObneVel.WebBase.BasePage_EditList_Pager_NoFresh
    {
        protected HtmlHead Head1;
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected TextBox txtKeyWords;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater myRepeater;
        protected HiddenField hfCurrPage;

        /// <summary>
        /// One business object per page instance, shared by the count, page, delete and export
        /// calls.
        /// </summary>
        PRINENOR.Modules.ObneVel.Core.Business.Voucher.Voucher voucher = new PRINENOR.Modules.ObneVel.Core.Business.Voucher.Voucher();

        #region 页面加载
        private void Page_Load(object sender, EventArgs e)
        {
            // Filters are built only on a first (non-postback) request; Act, export and other
            // postback handlers read SqlCondition without rebuilding it.
            if (!Page.IsPostBack)
            {
                #region 设置页码
                SaveCurrentPageIndex(this.hfCurrPage);
                #endregion

                #region 构造SQL查询条件
                // set to false by default
                this.IfSearch = false;

                // Always-true seed, so each filter can be appended as " AND ..." without tracking
                // which clause comes first; with no filters the condition stays 1>0 and matches
                // every row.
                this.SqlCondition = "1>0";

                // >>>>>>>>

                // 根据关键字。。
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);

                // The keyword filter needs both keywords and searchfield; if either is missing the
                // whole block is skipped and the text box stays empty.
                if (!string.IsNullOrEmpty(keywords)
                    && !string.IsNullOrEmpty(searchField)
                )
                {
                    this.SqlCondition += " AND";

                    this.txtKeyWords.Text = keywords;

                    string searchColumn = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        // Only searchfield=1 is mapped, to Voucher_Name; any other value throws,
                        // which aborts the page load.
                        if (searchField == "1")
                        {
                            searchColumn = "Voucher_Name";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + searchColumn);
                        }
                    }

                    SqlCondition += " " + searchColumn;

                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    // searchtype 1, or none, gives a contains match and 2 an exact match, e.g.
                    // keywords=abc with searchtype 1 yields "1>0 AND Voucher_Name LIKE '%abc%'".
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                        {
                            SqlCondition += " LIKE '%" + keywords + "%'";
                        }
                        else if (searchType == "2")
                        {
                            SqlCondition += " ='" + keywords + "'";
                        }
                    }
                    else
                    {
                        SqlCondition += " LIKE '%" + keywords + "%'";
                    }

                    this.IfSearch = true;
                }

                // >>>>>>>>

                // 根据开始日期
                string begindate = Request.QueryString["begindate"];
                // The begin date is an inclusive lower bound and is inserted exactly as given once
                // DataValidator accepts it.
                if (!string.IsNullOrEmpty(begindate)
                    && DataValidator.IsDateTime(begindate)
                )
                {
                    this.SqlCondition += " AND Create_Date>='" + begindate + "'";

                    this.txtBeginDate.Text = begindate;

                    this.IfSearch = true;
                }

                // 根据结束日期
                string enddate = Request.QueryString["enddate"];
                if (!string.IsNullOrEmpty(enddate)
                    && DataValidator.IsDateTime(enddate)
                )
                {
                    // The end date is made inclusive by comparing against the start of the next
                    // day. Only yyyy-MM-dd is kept, so an end date at noon on day D still becomes
                    // "Create_Date < D+1", keeping all of day D. The invariant culture keeps that
                    // format independent of the server culture.
                    DateTime dt = DateTime.Parse(enddate);
                    string endDateNextDay = dt.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Create_Date<'" + endDateNextDay + "'";

                    this.txtEndDate.Text = enddate;

                    this.IfSearch = true;
                }

                // 设置日期规则
                string dateRule = context.GetStringFromQueryString("daterule");
                // daterule only restores the drop-down selection; it adds nothing to SqlCondition.
                if (!string.IsNullOrEmpty(dateRule))
                {
                    #region 设置日期规则下拉列表的“选中”状态
                    try
                    {
                        this.ddlDateRule.ClearSelection();
                        // FindByValue returns null for an unknown value; the empty catch swallows
                        // the resulting exception and leaves the list with nothing selected.
                        this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                    }
                    catch { }
                    #endregion
                }

                // <<<<<<<<

                #endregion

                #region 查询并计算项目数
                RdCnt = voucher.GetVoucherDictDataListCnt(SqlCondition);
                #endregion
            }
        }
        #endregion

        #region 绑定数据
        /// <summary>
        /// Loads one page ordered by Voucher_Code descending and passes it to BindDataAndPager. On
        /// failure it puts the message in result and returns false, so Act stops before rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            #region Logic
            try
            {
                string sqlOrder = "Voucher_Code DESC";

                DataTable dtbMain = voucher.GetVoucherDictDataList(currPage, PageSize, this.SqlCondition, sqlOrder);
                

                this.BindDataAndPager(currPage, dtbMain);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
            #endregion
        }
        #endregion

        #region 操作

        /// <summary>
        /// PageTo and CompletePageTo render the requested page. Every other action expects
        /// customArg in the form "ids$pageSize".
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region 1)翻页-操作
            if (actName == "PageTo"
            || actName == "CompletePageTo"
            )
            {
                if (actName == "CompletePageTo")
                {
                    // Recounts under the same condition so RdCnt matches the data as it is now,
                    // not as it was at first load.
                    RdCnt = voucher.GetVoucherDictDataListCnt(SqlCondition);
                }

                // int.Parse throws if pageIndex is not numeric; if binding fails, result already
                // holds the error text.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                // The reply is only the repeater's rendered markup, not a full page.
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }
            #endregion

            #region 2)其它操作行为
            //获取自定义参数
            string pageSize = customArg.Split('$')[1];
            // customArg must contain a '$', or the index 1 split above throws; e.g. "17$20" gives
            // ids "17".
            string ids = customArg.Split('$')[0];
            // An empty id list ends the response with an "ERROR|" line before any action runs.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] idArray = ids.Split(',');

            string Output = string.Empty;

            if (actName == "Del")
            {
                // Delete takes exactly one id: "3,5" is refused with a message and the database is
                // never called.
                if (idArray.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }

                #region
                try
                {
                    string errorInfo = null;
                    // Refusals come back through errorInfo and exceptions are caught below; both
                    // end up as result text.
                    if (!voucher.DeleteVoucher(ids, out errorInfo))
                    {
                        result = "删除失败：" + errorInfo;
                    }
                    else
                    {
                        result = "删除成功！";
                    }
                }
                catch (Exception ex)
                {
                    result = "删除失败：" + ex.Message;
                }
                #endregion
            }
            #endregion
        }
        #endregion

        #region 导出EXCEL
        /// <summary>
        /// For EXCEL Export
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // Exports every row matching SqlCondition, unpaged, in the same order as the list.
            string sqlOrder = "Voucher_Code DESC";
            
            DataTable dt = voucher.GetVoucherDictDataList(this.SqlCondition, sqlOrder);
            DataTable dtExcel = new DataTable();
            dtExcel.TableName = "代金券";
            // Only these ten source columns are exported, in this order, each paired with its
            // display caption.
            List<DataColumn> listColumnMapped = new List<DataColumn>()
            {
                new DataColumn(){ ColumnName="Voucher_Name",Caption="代金券名称" }
                , new DataColumn(){ ColumnName="Face_Value",Caption="代金券面值" }
                , new DataColumn(){ ColumnName="Limit_MaxUseTimes_PerDay",Caption="每日限使用次数" } 
                ,new DataColumn(){ ColumnName="Limit_MinConsumeAmount_PerBill",Caption="限最低消费金额" }
                ,new DataColumn(){ ColumnName="Create_Date",Caption="创建时间" }
                , new DataColumn(){ ColumnName="Operator_Name",Caption="操作员" }
                , new DataColumn(){ ColumnName="Operator_Shop_Name",Caption="创建门店" }
                ,new DataColumn(){ ColumnName="Released_Quantity",Caption="发行数量" }
                ,new DataColumn(){ ColumnName="Distributed_Quantity",Caption="分发数量" }
                ,new DataColumn(){ ColumnName="Used_Quantity",Caption="使用数量" }
            }//字段对应关系
            ;

            #region  ColumnName 映射
            foreach (DataColumn dc in listColumnMapped)
            {
                DataColumn newDc = new DataColumn();
                newDc.ColumnName = dc.ColumnName;
                // The source DataColumn was never given a type, so this copies the DataColumn
                // default and every export column is a string column.
                newDc.DataType = dc.DataType;
                newDc.Caption = dc.Caption;
                dtExcel.Columns.Add(newDc);
            }
            #endregion

            #region  填充行数据
            foreach (DataRow dr in dt.Rows)
            {
                DataRow newDr = dtExcel.NewRow();
                foreach (DataColumn newDc in dtExcel.Columns)
                {
                    // Each source row must contain all ten column names; DataRow throws
                    // ArgumentException for a missing one.
                    newDr[newDc.ColumnName] = dr[newDc.ColumnName]; //ColumnName 映射
                }
                dtExcel.Rows.Add(newDr);
            }
            #endregion
            
            #region 执行导出操作
            List<DataTable> dtSheets = new List<DataTable>();
            dtSheets.Add(dtExcel);
            // The table name is passed as the first argument and the single table as the only
            // sheet.
            ExcelHelper.ExportToExcel_AspNet(dtExcel.TableName, dtSheets, "");
            #endregion
        }
        #endregion

        #region 全局控制

        /// <summary>
        /// Builds a query string from the form and redirects to this same page, so the filter is
        /// applied by Page_Load on that new request.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to keywords_ToolTip counts as no keyword and is sent as empty.
            string keywords = this.txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string seachtype = "1";
            string daterule = this.ddlDateRule.SelectedValue;
            string begindate = this.txtBeginDate.Text.Trim();
            string enddate = this.txtEndDate.Text.Trim();

            // searchfield is always 1, the only value Page_Load maps. Only keywords is
            // URL-encoded; the dates and the rule are appended as typed.
            string queryString =
                  "keywords=" + Server.UrlEncode(keywords)
                + "&seachtype=" + seachtype
                + "&searchfield=1"
                + "&begindate=" + begindate
                + "&enddate=" + enddate
                + "&daterule=" + daterule
                + "&issearch=1";

            // >>>>>>>>

            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                // An existing pagesize parameter is carried over, so the page size survives the
                // redirect.
                queryString += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // <<<<<<<<

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }
        #endregion

        /// <summary>
        /// Gives the base pager the repeater it binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }
    }//end class
}
