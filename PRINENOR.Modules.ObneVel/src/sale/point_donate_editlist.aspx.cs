/*
 * Lists a shop's point donation records with search, paging, Excel export and single-record
 * cancellation. Search values travel only through the query string: btnSearch_Click turns the
 * controls into URL parameters and redirects, and the first load of that URL rebuilds SqlCondition
 * from them, refills the controls and stores the matching row count in RdCnt. Paging and
 * cancellation arrive through the Act override, and LoadMainData pages with the same SqlCondition.
 * The export handler reads every matching row with it rather than one page. ShowCXIcon builds the
 * undo link for a row.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using PRINENOR.Utils;
using System.Web.UI.WebControls;
using PRINENOR.Controls;
using PRINENOR.Modules.ObneVel.WebBase;
using System.Globalization;
using PRINENOR.Modules.ObneVel.Core.Model.Sale;
using PRINENOR.Modules.ObneVel.Core.Business.Sale;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.ObneVel.sale
{
    public class point_donate_editlist : PRINENOR.Modules.ObneVel.WebBase.BasePage_EditList_Pager_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlDonateType;
        protected System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        protected System.Web.UI.WebControls.DropDownList ddlCXReason;

        private PointDonate donate = new PointDonate();

        /// <summary>
        /// Filtering is built only on the first load; LoadMainData, Act and the export read the
        /// SqlCondition and RdCnt set here.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                LoadDonateTypeItems();

                //保存当前页码
                SaveCurrentPageIndex(hfCurrPage);

                // IfSearch becomes true as soon as any filter beyond the shop is added.
                this.IfSearch = false;

                // Every query is limited to the current shop; each further filter is appended with
                // AND.
                this.SqlCondition = "Shop_Code='" + ShopCode + "'";
                //如果是第一次加载，则默认显示当天的数据
                if (Request.QueryString["issearch"] == null)
                {
                    // Without issearch, as on a fresh visit, the list defaults to records from the
                    // start of today, written as yyyy-MM-dd.
                    txtBeginDate.Text = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    int donateType = context.GetIntFromQueryString("donatetype");
                    // A value of -1 is treated as no type filter.
                    if (donateType != -1)
                    {
                        this.SqlCondition += " AND Donate_Type='" + donateType.ToString() + "'";
                        this.IfSearch = true;
                        try
                        {
                            this.ddlDonateType.ClearSelection();
                            // FindByValue returns null when no item matches, so the resulting
                            // exception is swallowed by the empty catch and the list keeps no
                            // selection.
                            this.ddlDonateType.Items.FindByValue(donateType.ToString()).Selected = true;
                        }
                        catch { }
                    }
                    string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // Keywords and field must both be present; a keyword with no field, or a field
                    // with no keyword, adds no text filter.
                    if (!string.IsNullOrEmpty(keyWords) && !string.IsNullOrEmpty(searchField))
                    {
                        this.SqlCondition += " AND";
                        txtKeyWords.Text = keyWords;
                        string searchFieldCN = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // searchfield codes map to columns: 1 Name, 2 CardNo, 3 Operator_Name,
                            // 4 BizNo; any other code throws and aborts the load.
                            if (searchField == "1") { searchFieldCN = "[Name]"; }
                            else if (searchField == "2") { searchFieldCN = "CardNo"; }
                            else if (searchField == "3") { searchFieldCN = "Operator_Name"; }
                            else if (searchField == "4") { searchFieldCN = "BizNo"; }
                            else { throw new Exception("未知的searchField:" + searchField); }
                        }
                        this.SqlCondition += " " + searchFieldCN;
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // searchtype 1, or none, gives a contains match and 2 gives an exact
                        // match; single quotes are doubled, so keyword a'b with type 1 becomes
                        // LIKE '%a''b%'.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                            {
                                this.SqlCondition += " LIKE '%" + keyWords.Replace("'", "''") + "%'";
                            }
                            else if (searchType == "2")
                            {
                                this.SqlCondition += " ='" + keyWords.Replace("'", "''") + "'";
                            }
                        }
                        else
                        {
                            this.SqlCondition += " LIKE '%" + keyWords.Replace("'", "''") + "%'";
                        }
                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch
                        { }
                        this.IfSearch = true;
                    }

                    string beginDate = Request.QueryString["begindate"];
                    // A value that fails DataValidator.IsDateTime is dropped without a message and
                    // adds no date filter.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        this.SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        this.IfSearch = true;
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime s = DateTime.Parse(endDate);
                        // The end bound is exclusive at the next midnight so every record made
                        // during the end day matches: an end date of day D becomes Operate_Date <
                        // D+1, written as yyyy-MM-dd.
                        string nextDay = s.AddDays(1d).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        this.SqlCondition += " AND Operate_Date<'" + nextDay + "'";
                        this.txtEndDate.Text = endDate;
                        this.IfSearch = true;
                    }

                    // The date rule only restores the dropdown; it adds nothing to SqlCondition.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        { }
                    }
                }


                // The total count is taken once here for the pager, using the finished condition.
                this.RdCnt = donate.GetDataListCnt(this.SqlCondition);
            }
        }

        /// <summary>
        /// Loads one page of rows and hands it to BindDataAndPager; on failure result carries the
        /// message and false tells Act to stop.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL Server 2000, RID is cast to int so the rows sort numerically, putting 9
                // before 10.
                string sqlOrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                DataTable mainData = donate.GetDataList(currPage, this.PageSize, this.SqlCondition, sqlOrderBy);

                this.BindDataAndPager(currPage, mainData);
                return true;
            }
            catch (Exception exp)
            {
                result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }

        /// <summary>
        /// Handles the base page's action requests: actName picks the action, pageIndex is used
        /// only for PageTo and customArg for the rest; the outcome is left in result.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                if (!LoadMainData(int.Parse(pageIndex))) { return; }

                // Only the repeater's rendered HTML is sent back for a page change.
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }
            else
            {
                // customArg has the form ids$argument, e.g. 15$wrong card gives ids 15 and actArg
                // wrong card.
                string actArg = customArg.Split('$')[1];
                string ids = customArg.Split('$')[0];
                if (ids.Length == 0)
                {
                    // An empty id list is answered with an ERROR| text and the response ends.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] chk = ids.Split(',');
                if (actName == "CX")
                {
                    // Cancellation works on exactly one record; an id list such as 3,8 is refused.
                    if (chk.Length > 1)
                    {
                        result = CreateServerActResult("每次只能选中一项进行处理！", false);
                        return;
                    }
                    else
                    {
                        try
                        {
                            string memo = "撤单原因：" + actArg;
                            string cxBizNo = null;
                            string execErrorInfo = null;
                            // The single id is parsed as the record key. CXBill receives the
                            // operator, shop and a memo built from the reason, and on success
                            // returns the number of the cancelling bill.
                            if (donate.CXBill(int.Parse(ids), this.EmployeeID, this.EmployeeName, this.ShopCode, memo, this.SystemConfig, out cxBizNo, out execErrorInfo))
                            {
                                result = CreateServerActResult("撤单成功！", true, cxBizNo);
                            }
                            else
                            {
                                result = CreateServerActResult("撤单失败：" + execErrorInfo, false);
                            }
                        }
                        catch (Exception exp)
                        {
                            result = CreateServerActResult("撤单失败：" + exp.Message, false);
                        }
                    }
                }
            }
        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string sqlOrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
            // The unpaged overload is used, so all rows matching the current filter are exported,
            // not just the visible page.
            DataTable dt = donate.GetDataList(this.SqlCondition, sqlOrderBy);

            DataTable fDt = new DataTable();
            fDt.TableName = "积分赠送记录";
            //构建表结构
            foreach (var column in new List<DataColumn>{
                new DataColumn(){ ColumnName = "BizNo", Caption = "赠送单号" },
                new DataColumn(){ ColumnName = "Donate_Type", Caption = "赠送类型" },
                new DataColumn(){ ColumnName = "Donate_Points", Caption = "赠送积分" },
                new DataColumn(){ ColumnName = "Name", Caption = "会员姓名" },
                new DataColumn(){ ColumnName = "CardNo", Caption = "会员卡号" },
                new DataColumn(){ ColumnName = "Remark", Caption = "备注" },
                new DataColumn(){ ColumnName = "Donate_BizNo", Caption = "业务单号" },
                new DataColumn(){ ColumnName = "Operate_Date", Caption = "赠送时间" },
                new DataColumn(){ ColumnName = "Operator_Name", Caption = "操作员" },
                new DataColumn(){ ColumnName = "Shop_Name", Caption = "门店" }
            })
            {
                // The copy keeps the DataColumn default type, which is string, so every export
                // column holds text.
                DataColumn rlColumn = new DataColumn();
                rlColumn.ColumnName = column.ColumnName;
                rlColumn.DataType = column.DataType;
                rlColumn.Caption = column.Caption;
                fDt.Columns.Add(rlColumn);
            }
            //装载转换后的数据
            foreach (DataRow row in dt.Rows)
            {
                DataRow frow = fDt.NewRow();
                foreach (DataColumn fcol in fDt.Columns)
                {
                    // Each listed column must exist in the query result, or the indexer throws.
                    frow[fcol.ColumnName] = row[fcol.ColumnName];
                    if (fcol.ColumnName == "Donate_Type")
                    {
                        // Donate_Type codes are replaced by their display text; every other column
                        // is copied unchanged.
                        frow[fcol.ColumnName] = PRINENOR.Modules.ObneVel.Core.Enums.PointDonateTypeConverter.Convert_Value_ToText(row[fcol.ColumnName].ToString());
                    }
                }
                fDt.Rows.Add(frow);
            }
            List<DataTable> dataSource = new List<DataTable>();
            dataSource.Add(fDt);
            //导出！
            ExcelHelper.ExportToExcel_AspNet(fDt.TableName, dataSource, "");
        }

        /// <summary>
        /// Runs no query: it encodes the controls into a URL and redirects, so Page_Load's issearch
        /// branch rebuilds the filter. Only the keywords are URL-encoded; the other values are sent
        /// as they are.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string donateType = ddlDonateType.SelectedValue;
            // A keyword equal to the box's tooltip text is treated as empty.
            string keywords = (txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim());
            string searchField = ddlSearchField.SelectedValue;
            // The button always asks for a contains match.
            string searchType = "1";
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            string goUrl = "donatetype=" + donateType
                            + "&keywords=" + Server.UrlEncode(keywords)
                            + "&searchfield=" + searchField
                            + "&searchtype=" + searchType
                            + "&begindate=" + beginDate
                            + "&enddate=" + endDate
                            + "&daterule=" + dateRule
                            + "&issearch=1";
            // A page size supplied by the caller is kept across the redirect.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                goUrl += "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + goUrl, true);
        }

        protected void ddlDonateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        protected void ddlOperateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// A placeholder with a blank value comes first, then one item per PointDonateType value,
        /// using the numeric value as the item value and the converter's text as the label.
        /// </summary>
        public void LoadDonateTypeItems()
        {
            this.ddlDonateType.Items.Add(new ListItem("赠送类型", ""));

            Array values = Enum.GetValues(typeof(PointDonateType));
            ListItem item;

            foreach (Int32 v in values)
            {
                item = new ListItem(PRINENOR.Modules.ObneVel.Core.Enums.PointDonateTypeConverter.Convert_Value_ToText(v.ToString()), v.ToString());

                this.ddlDonateType.Items.Add(item);
            }
        }

        /// <summary>
        /// Returns undo-link HTML only for free donations that are ordinary bills and not yet
        /// cancelled; other donation types, cancellation bills and cancelled bills get an empty
        /// string. The link calls the client function scx with the row key and bill number.
        /// </summary>
        protected string ShowCXIcon(string key, string bizNo, string billStatus, string billType, string donateType)
        {
            if (donateType != Core.Enums.PointDonateType.FreeDonate.ToString("d"))
            {
                return "";
            }
            if (billType == Core.Enums.BillType.CXBill.ToString("d")
               || billStatus == Core.Enums.BillStatus.Canceled.ToString("d"))
            {
                return "";
            }
            return "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\"><img src=\"/admin/icons/undo.png\" alt=\"撤单\"/></a>";
        }

        /// <summary>
        /// Gives the base pager the repeater it binds to.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return myRepeater; }
        }
    }
}
