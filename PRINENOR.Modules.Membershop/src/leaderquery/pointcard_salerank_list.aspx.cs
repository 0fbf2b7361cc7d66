/*
 * Shows a point-card sales ranking for the current shop over a date range, with a grand total, and
 * exports the same rows to Excel. On the first GET, Page_Load takes the date range from the query
 * string, or from defaults, and stores it in ViewState. Searching redirects back here with a new
 * query string, so every search starts as a first load. Act reloads and renders the repeater for
 * paging requests through LoadMainData, which also recomputes TotalAmount. The export re-runs the
 * same query with the same dates but does not sort.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Query;

namespace PRINENOR.Modules.Membershop.leaderquery
{
    /// <summary>
    /// IfSearch, ShopCode, BindData, result and context are inherited from
    /// BasePage_EditList_NoFresh, because this class does not declare them.
    /// </summary>
    public class pointcard_salerank_list : PRINENOR.Modules.Membershop.WebBase.BasePage_EditList_NoFresh
    {
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater rpMain;

        /// <summary>
        /// 开始日期
        /// </summary>
        protected string BeginDate
        {
            // Holds the yyyy-MM-dd begin date across postbacks. It is set in every first-load
            // branch of Page_Load, which must happen before any read, or ToString on the null
            // entry throws.
            get { return ViewState["BeginDate"].ToString(); }
            set { ViewState["BeginDate"] = value; }
        }

        /// <summary>
        /// 结束日期
        /// </summary>
        protected string EndDate
        {
            get { return ViewState["EndDate"].ToString(); }
            set { ViewState["EndDate"] = value; }
        }

        /// <summary>
        /// Query object shared by LoadMainData and the export handler.
        /// </summary>
        Stat statObj = new Stat();

        public decimal TotalAmount
        {
            // Convert.ToDecimal(null) returns 0, so a missing ViewState entry reads as zero rather
            // than failing.
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }

        /// <summary>
        /// Criteria are set only on the first GET; postbacks reuse the ViewState values.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {            
            if (!Page.IsPostBack)//如果是第一次加载该页
            {
                this.IfSearch = true;

                // Resets the total so a first load starts from zero before any data is loaded.
                this.TotalAmount = 0;

                #region 处理查询条件

                // issearch is present only after btnSearch_Click redirects here; a direct visit
                // gets the default month-to-date range.
                if (Request.QueryString["issearch"] == null)//如果没有出现“issearch”参数，则进行默认值赋值
                {
                    DateTime todayFirstDay = DateTime.Today;
                    // First day of the current month; a visit on the 17th gives a range from the
                    // 1st through the 17th.
                    DateTime dtmBeginDateDefault = new DateTime(todayFirstDay.Year, todayFirstDay.Month, 1);//当月初
                    DateTime dtmEndDateDefault = DateTime.Today;

                    //设置默认值
                    this.txtBeginDate.Text = this.BeginDate = dtmBeginDateDefault.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // Invariant culture keeps the stored text in yyyy-MM-dd form, so
                    // DateTime.Parse can read it back on later requests.
                    this.txtEndDate.Text = this.EndDate = dtmEndDateDefault.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                }
                else //如果出现了“issearch”参数
                {
                    #region 如果指定了“开始日期”参数
                    string strBeginDate = Request.QueryString["begindate"];
                    if (!String.IsNullOrEmpty(strBeginDate) && DataValidator.IsDateTime(strBeginDate))
                    {
                        this.txtBeginDate.Text = strBeginDate;
                        this.BeginDate = strBeginDate;
                    }
                    else
                    {
                        // An invalid or missing begindate stores 1900-01-01, which effectively
                        // removes the lower limit, and leaves the text box as it is.
                        this.BeginDate = "1900-01-01";
                    }
                    #endregion

                    #region 如果指定了“结束日期”参数
                    string strEndDate = Request.QueryString["enddate"];
                    if (!String.IsNullOrEmpty(strEndDate) && DataValidator.IsDateTime(strEndDate))
                    {
                        this.txtEndDate.Text = strEndDate;
                        this.EndDate = strEndDate;
                    }
                    else
                    {
                        // An invalid or missing enddate becomes today; the text box is not
                        // changed.
                        this.EndDate = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    #endregion
                    
                    #region 快捷日期范围

                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!String.IsNullOrEmpty(dateRule))
                    {
                        try{
                            this.ddlDateRule.ClearSelection();
                            // An unknown daterule makes FindByValue return null and the assignment
                            // throw; the catch then leaves no item selected.
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }catch{}
                    }

                    #endregion

                }


                #endregion



            }
        }

        /// <summary>
        /// 绑定主数据
        /// </summary>
        private bool LoadMainData()
        {
            bool retbool = false;
            try
            {
                DateTime dtmBeginDate = DateTime.Parse(this.BeginDate);
                // Adds a day so the bound given to the query is midnight after the chosen end day,
                // for example the start of the 16th for an end of the 15th.
                DateTime dtmEndDate = DateTime.Parse(this.EndDate).AddDays(1);
                

                System.Data.DataTable dtbSummary = statObj.GetPointCardSaleRankDataList(ShopCode, dtmBeginDate, dtmEndDate);//查询符合条件的计次卡销售排行列表

                if (dtbSummary != null && dtbSummary.Rows.Count > 0)
                {
                    // Sums TotalCharges over every returned row; for example, rows of 120.00 and
                    // 30.50 give 150.50. With no rows the total is left unchanged, so on a paging
                    // postback it keeps its previous value.
                    TotalAmount = Convert.ToDecimal(dtbSummary.Compute("SUM(TotalCharges)", ""));
                }
                
                this.BindData(dtbSummary);

                retbool = true;
            }
            catch (Exception ex)
            {
                // Exceptions are reported through result, and false makes Act return without
                // rendering.
                this.result = "绑定数据时发生异常：" + ex.Message;
                retbool = false;
            }

            return retbool;
        }
        /// <summary>
        /// Paging actions reload the list and render rpMain into result. Any other action needs a
        /// customArg containing '$', or index [1] throws.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //翻页
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (!LoadMainData()) return;

                result = (new PRINENOR.Utils.Control()).RenderControl(rpMain);
                return;
            }

            //将其他参数拆分为具体
            string param1 = customArg.Split(new char[] { '$' })[1];
            string ids = customArg.Split(new char[] { '$' })[0];

            if (ids.Length == 0)//如果参数[ids]的长度为0
            {
                // Response.End aborts the request with ThreadAbortException, so the code below is
                // reached only for non-empty ids.
                Response.Write("ERROR|参数[ids]的长度为0!"); Response.End();
            }
            string[] strIDs = ids.Split(new char[] { ',' });
        }

        #region lbnExportToExcel_Click 导出为 Excel
        /// <summary>
        /// Rebuilds the query with the ViewState dates and exports three named columns as a single
        /// sheet.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            DateTime dtmBeginDate = DateTime.Parse(this.BeginDate);
            DateTime dtmEndDate = DateTime.Parse(this.EndDate).AddDays(1);

            System.Data.DataTable dataSource = statObj.GetPointCardSaleRankDataList(ShopCode, dtmBeginDate, dtmEndDate);

            System.Data.DataTable dtbExcel = new System.Data.DataTable();//用来表示 工作簿 的表
            dtbExcel.TableName = "计次卡销售排行";
            List<System.Data.DataColumn> lstColumns = new List<System.Data.DataColumn>();
            lstColumns.Add(new System.Data.DataColumn() { ColumnName = "PointCard_ID", Caption = "计次卡ID" });
            lstColumns.Add(new System.Data.DataColumn() { ColumnName = "PointCard_Name", Caption = "计次卡名称" });
            lstColumns.Add(new System.Data.DataColumn() { ColumnName = "TotalCharges", Caption = "销售金额" });

            foreach (System.Data.DataColumn t in lstColumns)
            {
                System.Data.DataColumn column = new System.Data.DataColumn();
                column.ColumnName = t.ColumnName;
                // No DataType is set on the template columns, so the copies keep the string
                // default and the values are written as text.
                column.DataType = t.DataType;
                column.Caption = t.Caption;
                dtbExcel.Columns.Add(column);
            }

            foreach (System.Data.DataRow o in dataSource.Rows)
            {
                System.Data.DataRow newRow = dtbExcel.NewRow();
                foreach (System.Data.DataColumn columns in dtbExcel.Columns)
                {
                    // Each template column name must exist in the source table, or this indexer
                    // throws.
                    newRow[columns.ColumnName] = o[columns.ColumnName];
                }

                dtbExcel.Rows.Add(newRow);
            }
            List<System.Data.DataTable> data = new List<System.Data.DataTable>();
            data.Add(dtbExcel);
            ExcelHelper.ExportToExcel_AspNet(dtbExcel.TableName, data, "");
        }
        #endregion lbnExportToExcel_Click 导出为 Excel 结束

        #region btnSearch_Click 搜索查询
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string dateRule = ddlDateRule.SelectedValue;
            string strBeginDate = this.txtBeginDate.Text.Trim();
            string strEndDate = this.txtEndDate.Text.Trim();

            string querystring = "begindate=" + strBeginDate + "&enddate=" + strEndDate + "&daterule=" + dateRule + "&issearch=1";
            // endResponse true stops this request; the redirected GET runs Page_Load again with
            // issearch=1.
            Page.Response.Redirect(Request.CurrentExecutionFilePath + "?" + querystring, true);
        }

        #endregion

        /// <summary>
        /// 用于多记录编辑时绑定数据的主记录数据控件
        /// </summary>
        protected override Repeater RpMainData
        {
            // Gives the base page the repeater it binds and renders.
            get { return rpMain; }
        }



    }
}
