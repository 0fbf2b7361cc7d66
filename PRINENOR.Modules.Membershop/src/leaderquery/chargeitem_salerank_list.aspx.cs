/*
 * Shows a sales ranking of charge items for the current shop over a date range, topped up with
 * unsold items and sorted by a chosen column. On the first GET, Page_Load stores BeginDate,
 * EndDate and OrderBy in ViewState, taken from the query string or from defaults, and later
 * requests read them back. Act loads the ranking through Stat, pads it with zero-sale items up to
 * 1000 rows in RebuildData, sorts it and renders rpMain. The Excel export repeats these steps. The
 * search controls redirect back with a new query string instead of filtering in place.
 */
#region NameSpace
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.FX.Core;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using PRINENOR.Modules.Membershop.WebBase;
#endregion

#region NameSpace
namespace PRINENOR.Modules.Membershop.leaderquery {
    public class chargeitem_salerank_list : BasePage_EditList_NoFresh {
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected DropDownList ddlOrderBy;
        protected Button btnSearch;
        protected Repeater rpMain;

        /// <summary>
        /// Statistics object that supplies the ranking query for both the list and the export.
        /// </summary>
        private Stat statObj = new Stat();

        #region 属性
        /// <summary>
        /// These ViewState properties call ToString on the stored value, so reading one before it
        /// is set throws. Page_Load sets all three on the first GET, and ViewState carries them
        /// through postbacks.
        /// </summary>
        protected string BeginDate {
            get { return this.ViewState["BeginDate"].ToString(); }
            set { this.ViewState["BeginDate"] = value; }
        }
        protected string EndDate {
            get { return this.ViewState["EndDate"].ToString(); }
            set { this.ViewState["EndDate"] = value; }
        }
        protected string OrderBy {
            get { return this.ViewState["OrderBy"].ToString(); }
            set { this.ViewState["OrderBy"] = value; }
        }
        /// <summary>
        /// Convert.ToDecimal turns a missing value into 0.
        /// </summary>
        public decimal TotalAmount {
            get { return Convert.ToDecimal(this.ViewState["TotalAmount"]); }
            set { this.ViewState["TotalAmount"] = value; }
        }
        #endregion

        #region 页面加载
        /// <summary>
        /// 页面初始事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e) {
            if (!Page.IsPostBack) {
                this.IfSearch = true;
                OrderBy = string.Empty;
                TotalAmount = 0;
                // With no issearch, the range runs from day 1 of the current month through today,
                // ranked by TotalCharges descending.
                if (Request.QueryString["issearch"] == null) {
                    //默认本月第一天
                    DateTime currDateTime = System.DateTime.Today;
                    DateTime beginDate = new DateTime(currDateTime.Year, currDateTime.Month, 1);
                    DateTime endDate = System.DateTime.Today;

                    // Dates are kept as invariant yyyy-MM-dd strings, the same form used for the
                    // defaults in the issearch branch.
                    txtBeginDate.Text = BeginDate = beginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    txtEndDate.Text = EndDate = endDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    OrderBy = "TotalCharges DESC";
                }
                else {
                    #region 开始日期、截至日期
                    string paraBeginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(paraBeginDate) && DataValidator.IsDateTime(paraBeginDate)) {
                        txtBeginDate.Text = paraBeginDate;
                        BeginDate = paraBeginDate;
                    }
                    else {
                        // A missing or invalid begindate falls back to 1900-01-01, which in effect
                        // removes the lower bound. The text box is left as it is.
                        BeginDate = "1900-01-01";
                    }

                    string paraEndDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(paraEndDate) && DataValidator.IsDateTime(paraEndDate)) {
                        txtEndDate.Text = paraEndDate;
                        EndDate = paraEndDate;
                    }
                    else {
                        // A missing or invalid enddate defaults to today.
                        EndDate = System.DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    }
                    #endregion
                    #region 按日期
                    // daterule only restores the dropdown selection; the queries on this page do
                    // not read it.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule)) {
                        try {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                    #endregion
                    #region 排序
                    string orderBy = context.GetStringFromQueryString("orderby");
                    orderBy = SecurityHelper.FiltrateSqlInjectionCharacters(orderBy);
                    // An orderby value is accepted only if it matches an item in ddlOrderBy, and
                    // its | separator becomes a space. For example, a value written as
                    // TotalCharges|DESC is used as "TotalCharges DESC".
                    if (!string.IsNullOrEmpty(orderBy) && ddlOrderBy.Items.FindByValue(orderBy) != null) {
                        OrderBy = orderBy.Replace("|", " ");
                        try {
                            ddlOrderBy.ClearSelection();
                            ddlOrderBy.Items.FindByValue(orderBy).Selected = true;
                        }
                        catch { }
                    }
                    #endregion
                }

                // Covers an orderby that was missing or not found in the list.
                if (string.IsNullOrEmpty(OrderBy)) {
                    OrderBy = "TotalCharges DESC";
                }
            }
        }

        /// <summary>
        /// 绑定主数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData() {
            try {
                DateTime beginDate = DateTime.Parse(BeginDate);
                // The end date moves to the following midnight, so the range passed to the query
                // covers the whole end day. For example, an end date of the 10th becomes the 11th
                // at 00:00.
                DateTime endDate = DateTime.Parse(EndDate).AddDays(1);

                DataTable dtbTarget = null;
                DataTable dtbSrc = statObj.GetChargeItemSaleRankDataList(this.ShopCode, beginDate, endDate, OrderBy);
                // RebuildData adds zero-sale rows to dtbSrc itself, so the count below includes
                // that padding. For example, 40 items with sales give RdCnt 1000 when at least 960
                // unsold items exist.
                RebuildData(dtbSrc, out dtbTarget);
                #region 统计全部记录
                if (dtbSrc != null) {
                    if (dtbSrc.Rows.Count > 0) {
                        // The padding rows carry 0 in TotalCharges, so they leave the total sales
                        // sum unchanged.
                        RdCnt = dtbSrc.Rows.Count;
                        //总销售额
                        this.TotalAmount = Convert.ToDecimal(dtbSrc.Compute("SUM(TotalCharges)", ""));
                    }
                }
                #endregion

                // Binds the sorted copy, not dtbSrc.
                BindData(dtbTarget);

                return true;
            }
            catch (Exception ex) {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region rebuildData
        /// <summary>
        /// Returns the source unchanged when it already has 1000 or more rows. Otherwise it appends
        /// items with no sales, in Item_Code order, until the total reaches 1000 or the items run
        /// out, then sorts everything by OrderBy into a new table.
        /// </summary>
        private void RebuildData(DataTable dtbSrc, out DataTable dtbTarget) {
            dtbTarget = null;

            int size = 1000;
            int rowCnt = dtbSrc.Rows.Count;
            // At or above the size, the rows keep the order returned by the query, and no sort by
            // OrderBy is applied here.
            if (rowCnt >= size) {
                dtbTarget = dtbSrc;
                return;
            }

            //建立一个空行
            DataRow rowTmp = null;
            //需要补充的记录数
            int fillSize = size - rowCnt;
            //获取所有项目
            DataTable dtbChargeItem = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItem.GetDataList("", "Item_Code ASC");
            int fill = 0;
            foreach (DataRow rowChargeItem in dtbChargeItem.Rows) {
                if (fill >= fillSize) {
                    break;
                }
                string Item_Code = rowChargeItem["Item_Code"].ToString();
                string Item_Name = rowChargeItem["Item_Name"].ToString();
                string Unit = rowChargeItem["Unit"].ToString();
                decimal TotalCharges = 0.0M;
                decimal TotalQuantity = 0.0M;
                // An item already present in the sales data is skipped, so the added rows never
                // repeat an item that has sales.
                DataRow[] rows = dtbSrc.Select("Item_Code='" + Item_Code + "'");
                if (rows == null || rows.Length == 0) {
                    rowTmp = dtbSrc.NewRow();
                    rowTmp["Item_Code"] = Item_Code;
                    rowTmp["Item_Name"] = Item_Name;
                    rowTmp["Unit"] = Unit;
                    rowTmp["TotalCharges"] = TotalCharges;
                    rowTmp["TotalQuantity"] = TotalQuantity;

                    //加入集合
                    dtbSrc.Rows.Add(rowTmp);

                    fill++;
                }
            }

            {
                // An empty filter with OrderBy as the sort string sorts sold and unsold rows
                // together. For example, TotalCharges DESC places the zero rows after items with
                // positive sales.
                DataRow[] rows = dtbSrc.Select("", OrderBy);
                dtbTarget = rows.CopyToDataTable<DataRow>();
            }
        }
        #endregion

        #region 导出Excel
        /// <summary>
        /// 主列表数据源数据操作
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg"></param>
        protected override void Act(string actName, string customArg, string pageIndex) {
            switch (actName) {
                // Both actions reload the whole ranking with no page index and return the rendered
                // rpMain HTML through result.
                case "PageTo":
                case "CompletePageTo":
                    if (!LoadMainData()) {
                        return;
                    }

                    //呈现
                    PRINENOR.Utils.Control objCtrl = new PRINENOR.Utils.Control();
                    this.result = objCtrl.RenderControl(rpMain);
                    break;
                default:
                    // Other actions expect customArg split by $, with ids first. An empty ids part
                    // writes an ERROR| message and ends the response.
                    string hid = customArg.Split('$')[1];
                    string ids = customArg.Split('$')[0];
                    if (ids.Length == 0) {
                        Response.Write("ERROR|参数[ids]的长度为0!");
                        Response.End();
                    }
                    break;
            }
        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e) {
            #region stat
            DateTime beginDate = DateTime.Parse(BeginDate);
            DateTime endDate = DateTime.Parse(EndDate).AddDays(1);
            DataTable dtbTarget = null;
            // The export runs the same query and padding as LoadMainData, so it holds the same
            // rows in the same order as the list.
            DataTable dtbSrc = statObj.GetChargeItemSaleRankDataList(this.ShopCode, beginDate, endDate, OrderBy);
            RebuildData(dtbSrc, out dtbTarget);
            #endregion

            DataTable dtbExportSrc = new DataTable();
            dtbExportSrc.TableName = "项目销售排名(Top1000)";
            dtbSrc = dtbTarget;

            #region 构建结构
            foreach (DataColumn col in new List<DataColumn>() {
                new System.Data.DataColumn () {
                    ColumnName="Item_Code",Caption="项目编码"
                }
                ,new System.Data.DataColumn () {
                    ColumnName="Item_Name",Caption="项目名称"
                }
                ,new System.Data.DataColumn () {
                    ColumnName="Unit",Caption="单位"
                }
                ,new System.Data.DataColumn () {
                    ColumnName="TotalCharges",Caption="销售金额"
                }
                ,new System.Data.DataColumn () {
                    ColumnName="TotalQuantity",Caption="销售数量"
                }
            }) {
                // Only name, type and caption are copied. The templates set no DataType, so every
                // export column is a string column.
                DataColumn dc = new DataColumn();
                dc.ColumnName = col.ColumnName;
                dc.DataType = col.DataType;
                dc.Caption = col.Caption;
                dtbExportSrc.Columns.Add(dc);
            }
            #endregion

            //数据抛光
            foreach (DataRow rowSrc in dtbSrc.Rows) {
                DataRow rowExport = dtbExportSrc.NewRow();

                foreach (DataColumn col in dtbExportSrc.Columns) {
                    // Values are copied by column name from the sorted table, so that table must
                    // carry all five columns.
                    rowExport[col.ColumnName] = rowSrc[col.ColumnName];
                }
                dtbExportSrc.Rows.Add(rowExport);
            }

            List<DataTable> listTables = new List<DataTable>();
            listTables.Add(dtbExportSrc);
            ExcelHelper.ExportToExcel_AspNet(dtbExportSrc.TableName, listTables, "");
        }
        #endregion

        #region btnClear_Click		搜索
        /// <summary>
        /// btnSearch(搜索)鼠标单击触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e) {
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            string orderBy = ddlOrderBy.SelectedValue;

            // The values go into the query string as they are, with issearch=1 so Page_Load reads
            // them back on the next GET. Redirect with true ends this postback.
            string SSC = "begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&orderby=" + orderBy + "&issearch=1";
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + SSC, true);
        }

        /// <summary>
        /// Changing the sort order reruns the search redirect.
        /// </summary>
        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e) {
            btnSearch_Click(sender, e);
        }
        #endregion

        #region 其他
        /// <summary>
        /// main列表控件的Repeater控件
        /// </summary>
        protected override Repeater RpMainData {
            // Hands rpMain to the base page as its main data repeater.
            get { return rpMain; }
        }
        #endregion
    }
}
#endregion
