/*
 * Lists commission totals per employee for one shop over a date range, and can export that list to
 * Excel. On the first request, Page_Load either fills in defaults or reads the filters from the
 * query string, and keeps shop and dates in ViewState. Later calls read them back from there:
 * Act's paging actions and the export button both use them. A search or a sort change never
 * queries directly. It redirects back to this page with the filters in the query string and
 * issearch=1, so every search goes through the same parsing path in Page_Load.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using System.Data;
using PRINENOR.Modules.ObneVel.Core;
using System.Globalization;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Business.Charge;
using PRINENOR.Modules.ObneVel.Core.Enums;
using static PRINENOR.FX.Core.SystemInfo;
using PRINENOR.Modules.ObneVel.Core.Business.Query;

namespace PRINENOR.Modules.ObneVel.query
{
    public class employee_commision_list : BasePage_EditList_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected PRINENOR.Controls.TextBox txtShop;
        protected System.Web.UI.WebControls.HiddenField txtShop_hiddenValue;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.DropDownList ddlOrderBy;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

        /// <summary>
        /// One Stat instance per page object, used by both LoadMainData and the Excel export, so
        /// both go through the same query method.
        /// </summary>
        private Stat statObj = new Stat();               

        #region property

        /// <summary>
        /// This property hides base.ShopCode, which Page_Load reads for the default shop. Reading
        /// it before any value is stored throws, because ToString is called on a missing ViewState
        /// entry. The same holds for BeginDate and EndDate.
        /// </summary>
        protected string ShopCode
        {
            get { return ViewState["Shop_Code"].ToString(); }
            set { ViewState["Shop_Code"] = value; }
        }

        protected string BeginDate
        {
            get { return ViewState["BeginDate"].ToString(); }
            set { ViewState["BeginDate"] = value; }
        }

        protected string EndDate
        {
            get { return ViewState["EndDate"].ToString(); }
            set { ViewState["EndDate"] = value; }
        }

        #endregion

        #region event handler

        private void Page_Load(object sender, EventArgs e)
        {
            // Filters are set only on the first request. Later postbacks and Act calls rely on the
            // values kept in ViewState and base properties.
            if (!Page.IsPostBack)
            {
                // The default order is employee code ascending. It stays in force unless a valid
                // orderby arrives in the query string.
                this.IfSearch = true;
                this.OrderBy = "Employee_Code ASC";

                // With no issearch parameter, the page was opened directly rather than through
                // btnSearch_Click, so it shows the current shop and the current month.
                if (Request.QueryString["issearch"] == null)
                {
                    this.txtShop.Text = this.ShopName;
                    this.txtShop_hiddenValue.Value = base.ShopCode;

                    // The ViewState copy must match the hidden field, since LoadMainData and the
                    // export read only the ViewState value.
                    this.ShopCode = this.txtShop_hiddenValue.Value;

                    DateTime dtFirstDay = System.DateTime.Today;
                    // The range runs from the first day of this month to today. For example, if
                    // today is the 17th, the begin date is the 1st of this month and the end date
                    // is the 17th.
                    DateTime firstDayOfThisMonth = new DateTime(dtFirstDay.Year, dtFirstDay.Month, 1);
                    DateTime dtLastDay = System.DateTime.Today;
                    // Invariant culture keeps the yyyy-MM-dd text the same whatever the server
                    // culture. DateTime.Parse later reads that text back.
                    this.txtBeginDate.Text = this.BeginDate = firstDayOfThisMonth.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.txtEndDate.Text = this.EndDate = dtLastDay.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                else
                {
                    #region 获取传过来的参数值

                    //门店代码
                    string shopCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopCode"]);
                    // If the shop lookup throws or returns an empty name, the exception is
                    // swallowed, and the text box, hidden field and ShopCode keep their previous
                    // values.
                    if (!string.IsNullOrEmpty(shopCode))
                    {
                        try
                        {
                            ShopDict dictItemObj = new ShopDict();
                            string shopName = dictItemObj.GetEntity(shopCode).Shop_Name;

                            if (!string.IsNullOrEmpty(shopName))
                            {
                                this.txtShop.Text = shopName;
                                this.txtShop_hiddenValue.Value = shopCode;

                                this.ShopCode = shopCode;
                            }
                        }
                        catch
                        {
                            ;
                        }
                    }
                    else
                    {
                        // An empty or missing shopCode ends the response right here, with only the
                        // message text written.
                        Response.Write("参数shopCode的值无效！");
                        Response.End();
                    }
                  
                    //开始日期
                    string beginDate = Request.QueryString["begindate"];
                    // Only text that passes the date check is shown and stored. Otherwise the
                    // stored begin date falls back to the fixed early literal, so the range is
                    // open at its lower end, and the text box keeps its markup value.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        this.txtBeginDate.Text = beginDate;

                        this.BeginDate = beginDate;
                    }
                    else
                    {
                        this.BeginDate = "1900-01-01";
                    }

                    //截至日期
                    string endDate = Request.QueryString["enddate"];
                    // An invalid or missing end date falls back to today in ViewState, and the
                    // text box is left untouched.
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        this.txtEndDate.Text = endDate;

                        this.EndDate = endDate;
                    }
                    else
                    {
                        this.EndDate = System.DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    }

                    //时间范围规则
                    string dateRule = this.context.GetStringFromQueryString("daterule");                    
                    // FindByValue returns null for an unknown value, so setting Selected throws.
                    // The catch ignores that, and since ClearSelection has already run, the list
                    // is left with nothing explicitly selected.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        {
                            ;
                        }
                    }

                    //ORDER BY排效方式
                    string orderby = this.context.GetStringFromQueryString("orderby");
                    orderby = SecurityHelper.FiltrateSqlInjectionCharacters(orderby);
                    // An orderby value is accepted only if it equals one of the dropdown's item
                    // values. Any other text leaves the default order in place.
                    ListItem orderByItem = string.IsNullOrEmpty(orderby) ? null : this.ddlOrderBy.Items.FindByValue(orderby);
                    if (orderByItem != null)
                    {
                        // Item values use '|' between column and direction. For example, a value
                        // like Employee_Code|DESC becomes the ORDER BY text "Employee_Code DESC".
                        this.OrderBy = orderby.Replace("|", " ");

                        this.ddlOrderBy.ClearSelection();
                        orderByItem.Selected = true;
                    }

                    #endregion
                }
            }
        }

        /// <summary>
        /// 加载主数据
        /// </summary>        
        /// <returns></returns>
        private bool LoadMainData()
        {
            try
            {
                DateTime dtBeginDate = DateTime.Parse(this.BeginDate);
                // The end bound is moved one day later, so an end date of the 17th becomes
                // midnight at the start of the 18th, and the whole 17th lies before the bound.
                DateTime dtEndDate = DateTime.Parse(this.EndDate).AddDays(1);

                // When SoftLevel is "1", "2" or "3", both bounds become DateHelper.NULL_DATE
                // instead of the dates from the form.
                if (SoftInfo.SoftLevel == "1" || SoftInfo.SoftLevel == "2" || SoftInfo.SoftLevel == "3")
                {
                    dtBeginDate = DateHelper.NULL_DATE;
                    dtEndDate = DateHelper.NULL_DATE;
                }

                // The query takes the shop from ViewState, the two computed bounds, and the base
                // OrderBy set in Page_Load.
                DataTable dtMain = statObj.GetEmployeeCommisionDataList(this.ShopCode,dtBeginDate,dtEndDate,this.OrderBy);              

                this.BindData(dtMain); 

                return true;
            }
            catch (Exception ex)
            {
                // The message goes into result, which Act leaves as its answer. Returning false
                // tells Act to skip rendering the repeater.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        

        /// <summary>
        /// 页面动作
        /// </summary>
        /// <param name="actName">动作名</param>
        /// <param name="customArg">自定义参数</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Both paging actions reload the whole list, because this page has no pager. The bound
            // repeater's HTML becomes the result.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (!this.LoadMainData())
                {
                    return;
                }

                this.result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);

                return;
            }

            // Any other action expects customArg in the form "ids$keys". Text without a '$' makes
            // the [1] index throw IndexOutOfRangeException.
            string keys = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];

            if (ids.Length == 0)
            {
                // An empty ids part ends the response with an ERROR|-prefixed message.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] id = ids.Split(',');
        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // The export parses the same ViewState dates and applies the same one-day shift. It
            // does not apply the SoftLevel override that LoadMainData uses.
            DateTime dtBeginDate = DateTime.Parse(this.BeginDate);
            DateTime dtEndDate = DateTime.Parse(this.EndDate).AddDays(1);
            string sqlOrderBy = this.OrderBy;

            DataTable dt = statObj.GetEmployeeCommisionDataList(this.ShopCode, dtBeginDate, dtEndDate, this.OrderBy);
          

            DataTable dtMain = new DataTable();
            dtMain.TableName = "员工提成";

            // These names must exist in the query result, or copying a row throws. Each new
            // DataColumn keeps the default DataType of string, so the copied values are stored as
            // strings.
            List<DataColumn> cols = new List<DataColumn>();
            cols.Add(new DataColumn() { ColumnName = "Employee_Code", Caption = "服务人员代码" });
            cols.Add(new DataColumn() { ColumnName = "Employee_Name", Caption = "服务人员姓名" });
            cols.Add(new DataColumn() { ColumnName = "Total_Consume_Amount", Caption = "顾客消费总额" });
            cols.Add(new DataColumn() { ColumnName = "Total_Commision_Amount", Caption = "提成总额" });

            foreach (DataColumn colItem in cols)
            {
                DataColumn col = new DataColumn();
                col.ColumnName = colItem.ColumnName;
                col.DataType = colItem.DataType;
                col.Caption = colItem.Caption;

                dtMain.Columns.Add(col);
            }

            // Only the listed columns are copied, in the listed order, so the sheet has exactly
            // these four columns whatever else the query returns.
            foreach (DataRow rowItem in dt.Rows)
            {
                DataRow row = dtMain.NewRow();

                foreach (DataColumn colItem in dtMain.Columns)
                {
                    row[colItem.ColumnName] = rowItem[colItem.ColumnName];
                }

                dtMain.Rows.Add(row);
            }

            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(dtMain);

            // The table name is passed both as the first argument and as the name of the single
            // table in the list.
            ExcelHelper.ExportToExcel_AspNet(dtMain.TableName, dtList, "");
        }   

        #endregion

        /// <summary>
        /// Builds the query string from the current control values and redirects to this same page.
        /// Passing true ends the current request, and Page_Load's issearch branch rebuilds the
        /// shop, dates and order from the URL.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string shopCode = this.txtShop_hiddenValue.Value; 
            string dateRule = this.ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();
            string orderby = this.ddlOrderBy.SelectedValue;
             
            string queryString = "shopCode=" + shopCode + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&orderby=" + orderby + "&issearch=1";
            
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }

        #region 排序

        /// <summary>
        /// A new sort choice goes through the same redirect, so the chosen order reaches OrderBy
        /// only via the query-string check in Page_Load.
        /// </summary>
        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Gives the base class the repeater that BindData fills.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }

        #endregion
    }
}
