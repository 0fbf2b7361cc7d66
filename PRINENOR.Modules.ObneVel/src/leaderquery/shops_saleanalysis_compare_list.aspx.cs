/*
 * Shows a per-shop sales comparison for a date range and exports the same figures to Excel. On the
 * first GET, Page_Load seeds the BeginDate and EndDate view-state values, the order and the filter
 * controls from the query string, or from defaults when there is no issearch flag. The search
 * button and the order drop-down never query directly: they redirect back to this page with the
 * filters in the query string. Paging actions through Act and the Excel export both read the
 * stored dates and OrderBy and call the same Stat query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;
using System.Globalization;
using System.Web.Security;
using PRINENOR.Modules.ObneVel.Core.Business.Query;
using System.Data;
using static PRINENOR.FX.Core.SystemInfo;

namespace PRINENOR.Modules.ObneVel.leaderquery
{
    public partial class shops_saleanalysis_compare_list : BasePage_EditList_NoFresh
    {
        #region 定义相关对象
        /// <summary>
        /// Shared by the list load and the Excel export, so both run the same
        /// GetAllShopsSaleAnalysisCompany query.
        /// </summary>
        Stat statObj = new Stat();
        #endregion

        #region 页面相关参数
        //查询条件：日期起
        protected string BeginDate
        {
            // This throws if the key was never set; Page_Load sets it on every first-load path, so
            // later postbacks depend on view state carrying it.
            get { return this.ViewState["BeginDate"].ToString(); }
            set { this.ViewState["BeginDate"] = value; }
        }
        //查询条件：日期止
        protected string EndDate
        {
            get { return this.ViewState["EndDate"].ToString(); }
            set { this.ViewState["EndDate"] = value; }
        }

        #endregion

        private void Page_Load(object sender, EventArgs e)
        {

            if (!Page.IsPostBack)
            {
                // These settings only run on the first GET; postbacks keep whatever the base page
                // preserved.
                this.IfSearch = true;//设置是否允许出现查询条款
                this.OrderBy = "Shop_Code ASC";

                #region 初始化查询条件

                DateTime _Date;
                if (Request.QueryString["issearch"] == null)
                {
                    _Date = System.DateTime.Today;
                    DateTime _BeginDate = new DateTime(_Date.Year, _Date.Month, 1);
                    DateTime _EndDate = System.DateTime.Today;
                    this.txtBeginDate.Text = this.BeginDate = _BeginDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.txtEndDate.Text = this.EndDate = _EndDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // With no issearch flag the range is the first of the current month through
                    // today, and the rest of the query-string handling is skipped. OrderBy stays
                    // at Shop_Code ASC and the drop-downs keep their markup defaults.
                    return;
                }
                //起止时间
                string _TempBeginDate = context.GetStringFromQueryString("begindate");
                if (!string.IsNullOrEmpty(_TempBeginDate) && PRINENOR.Utils.DataValidator.IsDateTime(_TempBeginDate))
                {
                    this.txtBeginDate.Text = _TempBeginDate;
                    this.BeginDate = _TempBeginDate;
                }
                else
                {
                    // The textbox is not updated here, so it keeps its markup text while the query
                    // runs from this early fixed start.
                    this.BeginDate = "1900-01-01";//默认设为此日期
                }
                string _TempEndDate = context.GetStringFromQueryString("enddate");
                if (!string.IsNullOrEmpty(_TempEndDate) && PRINENOR.Utils.DataValidator.IsDateTime(_TempEndDate))
                {
                    this.txtEndDate.Text = _TempEndDate;
                    this.EndDate = _TempEndDate;
                }
                else
                {
                    // A missing or invalid end date falls back to today; as with the begin date,
                    // txtEndDate is left unchanged.
                    this.EndDate = System.DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                }

                //日期范围
                string _TmpDateRuleValue = context.GetStringFromQueryString("daterule");
                if (!string.IsNullOrEmpty(_TmpDateRuleValue))
                {
                    try
                    {
                        this.ddlDateRule.ClearSelection();
                        // FindByValue returns null for an unknown value, so .Selected throws and
                        // the empty catch swallows it. Because ClearSelection already ran, the
                        // list can end up with no explicit selection.
                        this.ddlDateRule.Items.FindByValue(_TmpDateRuleValue).Selected = true;
                    }
                    catch { }
                }
                //排序
                string _TempOrderBy = context.GetStringFromQueryString("orderby");
                _TempOrderBy = SecurityHelper.FiltrateSqlInjectionCharacters(_TempOrderBy);
                // Only a value that exactly matches an item in ddlOrderBy is accepted, so the
                // stored order is always one of the drop-down's own values.
                if (!string.IsNullOrEmpty(_TempOrderBy) && this.ddlOrderBy.Items.FindByValue(_TempOrderBy) != null)
                {
                    // Item values use '|' between the column and the direction, so
                    // "Shop_Code|DESC" becomes "Shop_Code DESC" for the query.
                    this.OrderBy = _TempOrderBy.Replace("|", " ");
                    try
                    {
                        this.ddlOrderBy.ClearSelection();
                        this.ddlOrderBy.Items.FindByValue(_TempOrderBy).Selected = true;
                    }
                    catch { }
                }
                #endregion
            }
        }

        //加载主体数据
        private bool LoadMainData()
        {
            try
            {
                DateTime _BeginDate = DateTime.Parse(this.BeginDate);
                // The chosen end day is moved to midnight of the next day, so the whole of that
                // day falls inside the range.
                DateTime _EndDate = DateTime.Parse(this.EndDate).AddDays(1);//时间止加1天，使时间精确到日
                // For SoftLevel 1, 2 or 3, both bounds are replaced with DateHelper.NULL_DATE
                // before the query is built.
                if (SoftInfo.SoftLevel == "1" || SoftInfo.SoftLevel == "2" || SoftInfo.SoftLevel == "3")
                {
                    //查询条件设为一个无效日期
                    _BeginDate = DateHelper.NULL_DATE;
                    _EndDate = DateHelper.NULL_DATE;
                }

                DataTable _Dt = this.statObj.GetAllShopsSaleAnalysisCompany(_BeginDate, _EndDate, this.OrderBy);
                this.BindData(_Dt);
            }
            catch (Exception ex)
            {
                // The message goes into result and false tells Act not to render the repeater, so
                // the caller receives this text instead of HTML.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Paging actions reload the data and return the repeater's rendered HTML through result.
        /// Any other action is expected to carry customArg in the form "ids$subaction".
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //获取分页数据
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                //加载列表
                if (!this.LoadMainData()) return;
                this.result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                return;
            }

            // customArg must contain a '$'; without one, index 1 does not exist and Split throws.
            string sub_act = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];

            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                // Response.End stops the request here, so an empty id list never reaches the split
                // below.
                Response.End();
            }
            string[] aryIDs = ids.Split(',');

        }

        //按Excel格式导出
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            DateTime _BeginDate = DateTime.Parse(this.BeginDate);
            // The same +1 day adjustment as LoadMainData keeps the export range identical to the
            // list's range.
            DateTime _EndDate = DateTime.Parse(this.EndDate).AddDays(1);
            string _OrderBy = this.OrderBy;

            #region 根据条件获取：导出到Excel的数据
            DataTable _DtSource = this.statObj.GetAllShopsSaleAnalysisCompany(_BeginDate, _EndDate, this.OrderBy);
            #endregion

            #region 构造导出到Excel的DataTable

            DataTable _DtExcel = new DataTable();
            _DtExcel.TableName = "各门店经营分析对比表";//如果导出到Excel时的，创建有标签页的工作薄，就需要将本属性的值作为标签页的名字

            //每列的：数据类型、列名、列标题
            foreach (DataColumn columnTmp in new List<DataColumn>
            {
                new DataColumn(){ ColumnName = "Shop_Code", Caption = "门店代码"},
                new DataColumn(){ ColumnName = "Shop_Name", Caption = "门店名称"},

                new DataColumn(){ ColumnName = "Consume_Costs", Caption = "顾客消费总额"},
                new DataColumn(){ ColumnName = "Consume_Discounts", Caption = "消费优惠金额"},
                new DataColumn(){ ColumnName = "Consume_Charges", Caption = "消费实收金额"},
                new DataColumn(){ ColumnName = "Wallet_Charges", Caption = "会员充值金额"},
                new DataColumn(){ ColumnName = "Wallet_Donate", Caption = "充值赠送总额"},
                new DataColumn(){ ColumnName = "Withdraw_Amount", Caption = "会员提现金额"},


                new DataColumn(){ ColumnName = "PointCard_Charges", Caption = "计次卡销售金额"},
                new DataColumn(){ ColumnName = "PointCard_Balance", Caption = "计次卡余次金额"}, 
                
                new DataColumn(){ ColumnName = "Member_Count", Caption = "办理会员数量"},                
                new DataColumn(){ ColumnName = "Member_Account_Balance", Caption = "会员账户余额"},
            })
            {
                DataColumn _Column = new DataColumn();
                _Column.ColumnName = columnTmp.ColumnName;
                _Column.DataType = columnTmp.DataType;
                _Column.Caption = columnTmp.Caption;

                _DtExcel.Columns.Add(_Column);
            }
            //数据行
            foreach (DataRow rowTmp in _DtSource.Rows)
            {
                DataRow _Row = _DtExcel.NewRow();

                foreach (DataColumn columnTmp in _DtExcel.Columns)
                {
                    // Each source row must contain every column named above, or the indexer throws
                    // and the export fails.
                    _Row[columnTmp.ColumnName] = rowTmp[columnTmp.ColumnName];
                }

                _DtExcel.Rows.Add(_Row);
            }

            #endregion

            #region 导出到Excel

            List<DataTable> _DtList = new List<DataTable>();
            _DtList.Add(_DtExcel);

            // The table name serves both as the export name and, per the comment above, as the
            // worksheet tab name.
            ExcelHelper.ExportToExcel_AspNet(_DtExcel.TableName, _DtList, "");

            #endregion
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string _DateRule = this.ddlDateRule.SelectedValue;
            string _BeginDate = this.txtBeginDate.Text.Trim();
            string _EndDate = this.txtEndDate.Text.Trim();
            string _OrderBy = this.ddlOrderBy.SelectedValue;

            // The filters go into the URL so the redirected GET rebuilds the page through
            // Page_Load's issearch branch.
            string _RedirectURL = "begindate=" + _BeginDate + "&enddate=" + _EndDate + "&daterule=" + _DateRule + "&orderby=" + _OrderBy + "&issearch=1";
            // Passing true ends this request at once, so nothing after the redirect runs.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + _RedirectURL, true);
        }

        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the order runs a full search, so the new sort lands in the URL together
            // with the current dates.
            this.btnSearch_Click(sender, e);
        }

        protected override Repeater RpMainData
        {
            // Gives the base list page the repeater that BindData fills and Act renders.
            get { return this.myRepeater; }
        }
    }
}
