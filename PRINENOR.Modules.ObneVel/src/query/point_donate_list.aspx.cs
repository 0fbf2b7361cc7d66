/*
 * Lists point-donation records with paging, search filters and Excel export. On the first GET,
 * Page_Load turns the query string into a SQL filter in the base-class SqlCondition and counts the
 * matches into RdCnt. Later paging callbacks arrive through Act as PageTo, which loads one page
 * with that filter and renders the repeater into result. Searching never filters in place:
 * btnSearch_Click encodes the form into a query string with issearch=1 and redirects, so Page_Load
 * rebuilds the filter on the next request. Export reuses SqlCondition to pull every matching row
 * into a captioned table.
 */
using System;
using System.Data;
using System.Collections.Generic;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


using System.Web.Security;
using System.Globalization;



using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Business.Sale;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Model.Basic;
using PRINENOR.Modules.ObneVel.WebBase;
using static PRINENOR.FX.Core.SystemInfo;



namespace PRINENOR.Modules.ObneVel.query
{
    public partial class point_donate_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One PointDonate instance per request serves the count, the page loads and the export.
        /// </summary>
        PointDonate donate = new PointDonate();
        
        #region web event handlers
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // In single-shop mode the shop picker is disabled, so the filter stays on whatever
                // shop the defaults or query string set.
                if ("1" == SoftInfo.SoftType)//单门店
                {
                    this.txtShop.Enabled = false;
                    this.btnViewAllShop.Enabled = false;
                }

                #region 载入下拉框数据源
                LoadDonateTypeItems();
                SaveCurrentPageIndex(this.hfCurrPage);
                #endregion

                #region 数据条件初始化
                IfSearch = false;
                // The always-true base lets every later fragment start with AND, whichever filters
                // are present.
                this.SqlCondition = "1>0";
                //设置默认的SqlCondition，不包括pagesize
                if (Request.QueryString["issearch"] == null)
                {
                    // With no issearch flag, the page opens filtered to the current user's shop
                    // and to records from today onward.
                    this.txtShop.Text = this.ShopName;
                    this.txtShop_hiddenValue.Value = this.ShopCode;
                    // The invariant culture keeps the yyyy-MM-dd text independent of the server's
                    // locale, because it is pasted straight into the SQL condition.
                    this.txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                    SqlCondition = string.Format("{0} AND Shop_Code='{1}' AND Operate_Date>='{2}'"
                        , SqlCondition, this.txtShop_hiddenValue.Value, txtBeginDate.Text);

                    IfSearch = true;
                }
                else
                {
                    string shopCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopCode"]);
                    if (!string.IsNullOrEmpty(shopCode))//按门店过滤
                    {
                        SqlCondition += " AND Shop_Code='" + shopCode + "'";
                        IfSearch = true;
                        string shopName = "";
                        try
                        {
                            // If the shop lookup throws or returns an empty name, the exception is
                            // swallowed and the shop box stays blank, but the Shop_Code filter
                            // added above still applies.
                            shopName = new ShopDict().GetEntity(shopCode).Shop_Name;
                            if (!string.IsNullOrEmpty(shopName))
                            {
                                this.txtShop.Text = shopName;
                                this.txtShop_hiddenValue.Value = shopCode;
                            }
                        }
                        catch
                        { 
                            
                        }
                    }


                    int donatetype = context.GetIntFromQueryString("donatetype");
                    // A value of -1 is treated as no type filter. The placeholder item in the
                    // donate type list has an empty value, which btnSearch_Click sends when no
                    // type is chosen.
                    if (donatetype != -1)//按赠送类型过滤
                    {
                        SqlCondition += " AND Donate_Type='" + donatetype.ToString() + "'";
                        IfSearch = true;
                        try
                        {
                            ddlDonateType.ClearSelection();
                            // FindByValue returns null for a value missing from the list; the
                            // resulting exception is swallowed, leaving the list with no selection
                            // while the SQL filter is kept.
                            ddlDonateType.Items.FindByValue(donatetype.ToString()).Selected = true;
                        }
                        catch { }
                    }


                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword filter is added only when both the keyword and the field selector
                    // are present.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";
                        this.txtKeyWords.Text = keywords;
                        string fieldName = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Field codes map as 1 to Name, 2 to CardNo, 3 to Operator_Name and 4
                            // to BizNo. Any other code throws, which aborts the whole first load.
                            if (searchField == "1")
                                fieldName = "[Name]";
                            else if (searchField == "2")
                                fieldName = "CardNo";
                            else if (searchField == "3")
                                fieldName = "Operator_Name";
                            else if (searchField == "4")
                                fieldName = "BizNo";
                            else
                                throw new Exception("未知的searchField:" + fieldName);
                        }

                        SqlCondition += " " + fieldName;

                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            // Search type 1 is a contains match and 2 is an exact match. A missing
                            // type falls back to contains.
                            if (searchType == "1")
                                SqlCondition += " LIKE '%" + keywords + "%'";
                            else if (searchType == "2")
                                SqlCondition += " ='" + keywords + "'";
                        }
                        else
                            SqlCondition += " LIKE '%" + keywords + "%'";

                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        IfSearch = true;
                    }

                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is inclusive and is only applied if DataValidator accepts it
                    // as a date.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }


                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime endDay = DateTime.Parse(endDate);
                        // The end date is made inclusive by moving one day forward and comparing
                        // with <. An end date of the 5th becomes Operate_Date<'the 6th', so every
                        // record stamped during the 5th matches.
                        string strEndDate = endDay.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date<'" + strEndDate + "'";
                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }

                    // The date rule only restores the drop-down selection; it adds nothing to
                    // SqlCondition.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                }
                #endregion
                // The total is counted once, on the first GET. PageTo callbacks reuse SqlCondition
                // without recounting.
                RdCnt = donate.GetDataListCnt(SqlCondition);
            }
        }
        #endregion

        #region LoadMainData method
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL Server 2000, RID is cast to int so it sorts numerically; other versions
                // sort RID as stored.
                string orderBy =
PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ?
"cast(RID as int) ASC"
:
"RID ASC";

                DataTable tb = this.donate.GetDataList(currPage,
                    PageSize, SqlCondition, orderBy
                    );
                BindDataAndPager(currPage,
                    tb);

                return true;
            }
            catch (Exception ex)
            {
                // On failure the error text goes into result and false is returned, so Act skips
                // rendering and the message is what gets sent back.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion

        #region Act
        protected override void Act(
            string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                // int.Parse throws if pageIndex is not numeric.
                bool bAct = this.LoadMainData(int.Parse(pageIndex));
                if (!bAct)
                    return;
                // The repeater, already bound by LoadMainData, is rendered to an HTML string that
                // becomes the callback response.
                result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
            }
            else
            {
                // Other actions expect customArg as ids$flag. Fewer than two $-separated parts
                // throws an IndexOutOfRangeException, and an empty ids part ends the response with
                // an ERROR| message.
                string[] arg = customArg.Split('$');
                string ids = arg[0];
                string isNewCode = arg[1];
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                    return;
                }
            }
        }
        #endregion

        #region lbnExportToExcel_Click event handler
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // The export sorts newest RID first, the reverse of the paged view, and ignores paging
            // so every matching row is included.
            string orderBy =
PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ?
"cast(RID as int) DESC"
:
"RID DESC";
            
            DataTable tb = donate.GetDataList(SqlCondition, orderBy);

            DataTable reportTable = new DataTable();
            reportTable.TableName = "积分赠送记录";

            List<DataColumn> columnList = new List<DataColumn>();
            // This list fixes the export's column order and header captions. Each name must exist
            // in the source table, or the row copy below throws.
            columnList.Add(new DataColumn { ColumnName = "BizNo", Caption = "赠送单号" });
            columnList.Add(new DataColumn { ColumnName = "Donate_Type", Caption = "赠送类型" });
            columnList.Add(new DataColumn { ColumnName = "Donate_Points", Caption = "赠送积分" });
            columnList.Add(new DataColumn { ColumnName = "Name", Caption = "会员姓名" });
            columnList.Add(new DataColumn { ColumnName = "CardNo", Caption = "会员卡号" });
            columnList.Add(new DataColumn { ColumnName = "Remark", Caption = "备注" });
            columnList.Add(new DataColumn { ColumnName = "Donate_BizNo", Caption = "业务单号" });
            columnList.Add(new DataColumn { ColumnName = "Operate_Date", Caption = "赠送时间" });
            columnList.Add(new DataColumn { ColumnName = "Operator_Name", Caption = "操作员" });
            columnList.Add(new DataColumn { ColumnName = "Shop_Name", Caption = "门店" });
                        
            foreach (DataColumn cm in columnList)
            {
                DataColumn col = new DataColumn();
                col.ColumnName = cm.ColumnName;
                // The copied DataType is whatever the template column holds, since none of the
                // templates set one.
                col.DataType = cm.DataType;
                col.Caption = cm.Caption;
                reportTable.Columns.Add(col);
            }


            foreach (DataRow dr in tb.Rows)
            {
                DataRow reportRow = reportTable.NewRow();
                foreach (DataColumn col in reportTable.Columns)
                {
                    reportRow[col.ColumnName] = dr[col.ColumnName];
                    if (col.ColumnName == "Donate_Type")
                        reportRow[col.ColumnName] = PointDonateTypeConverter.Convert_Value_ToText(dr[col.ColumnName].ToString());
                }
                reportTable.Rows.Add(reportRow);
            }

            //导出Excel
            List<DataTable> lDt = new List<DataTable>();
            lDt.Add(reportTable);
            // The workbook is named after the report table and holds this single table.
            ExcelHelper.ExportToExcel_AspNet(reportTable.TableName, lDt, "");
        }
        #endregion

        #region btnSearch_Click event handler
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            string shopCode = txtShop_hiddenValue.Value;

            string donateType = this.ddlDonateType.SelectedValue;

            // If the keyword box still shows the keywords_ToolTip hint text, the keyword is sent
            // as empty.
            string keyWords = (this.txtKeyWords.Text.Trim() == keywords_ToolTip) ? "" : this.txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string searchType = "1";
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            
            // Only the keywords are URL-encoded; the other values come from controls and date
            // boxes and are appended as they are.
            string arg = "shopCode=" + shopCode + "&donatetype=" + donateType
                + "&keywords=" + Server.UrlEncode(keyWords) + "&searchfield=" + searchField + "&seachtype=" + searchType
                + "&begindate=" + beginDate + "&enddate=" + endDate
                + "&daterule=" + dateRule
                + "&issearch=1";
            // An explicit pagesize is carried over, so the chosen page size survives the redirect.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                arg += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Passing true ends the current request, so nothing after the redirect runs. The new
            // GET re-enters Page_Load with issearch=1.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + arg, true);
        }
        #endregion

        protected void ddlDonateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the donate type triggers the same redirect search as the button.
            this.btnSearch_Click(sender, e);
        }

        protected void ddlOperateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This handler also just reruns the search redirect.
            this.btnSearch_Click(sender, e);
        }

        public void LoadDonateTypeItems()
        {
            // The first item has an empty value, so choosing it sends an empty donatetype, which
            // means no type filter.
            this.ddlDonateType.Items.Add(new ListItem("赠送类型", ""));
            Array values = Enum.GetValues(typeof(PointDonateType));
            // Enum values are unboxed to int here, so each item's value is the enum's numeric code
            // and its text comes from the converter.
            foreach (int value in values)
            {
                ListItem li = new ListItem(PointDonateTypeConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                this.ddlDonateType.Items.Add(li);
            }
        }


        protected override Repeater RpMainData
        {
            // Gives the paging base class the repeater that holds the list rows.
            get { return this.myRepeater; }
        }
    }
}
