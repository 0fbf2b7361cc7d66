/*
 * Lists operator login log records with paging, keyword and date filters, and an Excel export. On
 * first load, Page_Load builds a SQL condition and sort order in the base class from the query
 * string (by default, logins from three days ago onward) and stores the matching row count. Rows
 * are fetched one page at a time when the base class calls Act with "PageTo", which goes through
 * LoadMainData and renders the repeater. btnSearch_Click turns the form fields into a query string
 * and redirects, so the filter is always rebuilt by Page_Load. The export reuses the same
 * condition and order but fetches every row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.WebBase;
using System.Data.SqlClient;
using PRINENOR.FX.Log;

namespace PRINENOR.Modules.ObneVel.log
{
    public class operator_loginlog_list : BasePage_EditList_Pager_NoFresh
    {
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlSearchField;
        protected TextBox txtKeyWords;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater myRepeater;
        protected HiddenField hfCurrPage;

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                base.SaveCurrentPageIndex(this.hfCurrPage);
                base.IfSearch = false;
                // The condition starts as an always-true "1>0", so each later clause can simply
                // begin with " AND".
                base.SqlCondition = "1>0";
                // On SQL2000 the RID is cast to int, so the rows are ordered by number, newest
                // first.
                base.OrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                if (Request.QueryString["issearch"] == null)
                {
                    // With no search, only a lower bound of today minus 3 days is set, inclusive
                    // with ">=", and there is no end bound.
                    this.txtBeginDate.Text = System.DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    base.SqlCondition += " AND Login_DateTime>='" + this.txtBeginDate.Text + "'";
                    base.IfSearch = true;
                }
                else
                {
                    string kw = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string sf = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword clause is added only when both the keyword and the field code are
                    // present; " AND", the column and then the operator are appended piece by
                    // piece.
                    if (!string.IsNullOrEmpty(kw) && !string.IsNullOrEmpty(sf))
                    {
                        base.SqlCondition += " AND";
                        this.txtKeyWords.Text = kw;
                        string searchField = "";
                        if (!string.IsNullOrEmpty(sf))
                        {
                            // Field codes 1 to 4 map to columns and any other code throws. For
                            // example, sf "2" with kw "li" gives " AND Operator_Name LIKE '%li%'".
                            if (sf == "1")
                            {
                                searchField = "Operator_Code";
                            }
                            else if (sf == "2")
                            {
                                searchField = "Operator_Name";
                            }
                            else if (sf == "3")
                            {
                                searchField = "Login_Shop_Name";
                            }
                            else if (sf == "4")
                            {
                                searchField = "Login_IP";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }
                        base.SqlCondition += " " + searchField;
                        // Each single quote is doubled so that the keyword stays inside the quoted
                        // SQL literal.
                        string kwLiteral = kw.Replace("'", "''");
                        string seachtype = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // Type "1" is a contains match, type "2" is an exact match, and when no
                        // type is given the default is the contains match.
                        if (!string.IsNullOrEmpty(seachtype))
                        {
                            if (seachtype == "1")
                            {
                                base.SqlCondition += " LIKE '%" + kwLiteral + "%'";
                            }
                            else if (seachtype == "2")
                            {
                                base.SqlCondition += " ='" + kwLiteral + "'";
                            }
                        }
                        else
                        {
                            base.SqlCondition += " LIKE '%" + kwLiteral + "%'";
                        }

                        // FindByValue returns null for an unknown value; the resulting exception
                        // is swallowed and the dropdown is left unselected.
                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            this.ddlSearchField.Items.FindByValue(sf).Selected = true;
                        }
                        catch
                        {
                        }

                        base.IfSearch = true;

                    }
                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        // The begin bound is inclusive and uses the date text exactly as given in
                        // the URL.
                        base.SqlCondition += " AND Login_DateTime>='" + begindate + "'";
                        this.txtBeginDate.Text = begindate;
                        base.IfSearch = true;
                    }
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {

                        // The end bound is the next day, compared with "<", so logins at any time
                        // on the end date are included.
                        string dayAfterEndText = System.DateTime.Parse(enddate).AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        base.SqlCondition += " AND Login_DateTime<'" + dayAfterEndText + "'";
                        this.txtEndDate.Text = enddate;
                        base.IfSearch = true;
                    }

                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                }
                // Only the count is read here; the page rows are loaded later through Act and
                // LoadMainData.
                base.RdCnt = OperatorLoginLog.GetDataListCnt(base.SqlCondition);
            }
        }
        //加载主数据
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderby = base.OrderBy;
                // Fetches one page of base.PageSize rows with the stored condition and order. On
                // an exception, the message goes into base.result and false is returned so Act
                // skips rendering.
                DataTable dt = OperatorLoginLog.GetDataList(currPage, base.PageSize, base.SqlCondition, orderby);
                base.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                base.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            switch (actName)
            {
                case "PageTo":
                    // pageIndex must be numeric, because int.Parse runs outside LoadMainData's
                    // try.
                    if (!this.LoadMainData(int.Parse(pageIndex)))
                    {
                        return;
                    }
                    // The repeater's rendered markup becomes the result that is sent back for the
                    // requested page.
                    base.result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                    break;
                default:
                    {
                        // customArg must contain a '$': the part before it is the ids and the part
                        // after it is arg, and indexing [1] throws if there is no '$'.
                        string arg = customArg.Split(new char[]
                        {
                            '$'
                        })[1];
                        string ids = customArg.Split(new char[]
                        {
                            '$'
                        })[0];
                        // An empty ids part writes an "ERROR|" text and ends the response.
                        if (ids.Length == 0)
                        {
                            Response.Write("ERROR|参数[ids]的长度为0!");
                            Response.End();
                        }
                        return;
                    }
            }
        }
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderby = base.OrderBy;
            // Uses the same condition and order as the list, but this overload takes no page, so
            // the whole filtered result is exported.
            DataTable dt = OperatorLoginLog.GetDataList(base.SqlCondition, orderby);
            DataTable dtExport = new DataTable();
            dtExport.TableName = "系统登录日志";

            // These five columns set which fields are exported and their header captions; every
            // source row must have these column names, or the copy below throws.
            List<DataColumn> lColumn = new List<DataColumn>() {
                new DataColumn(){ ColumnName="Operator_Code",Caption="操作员代码"},
                new DataColumn(){ ColumnName="Operator_Name",Caption="操作员姓名"},
                new DataColumn(){ ColumnName="Login_DateTime",Caption="登录时间"},
                new DataColumn(){ ColumnName="Login_Shop_Name",Caption="登录门店"},
                new DataColumn(){ ColumnName="Login_IP",Caption="登录IP"}
            };

            foreach (DataColumn c in lColumn)
            {
                DataColumn nc = new DataColumn();
                nc.ColumnName = c.ColumnName;
                // The template columns never set DataType, so it keeps DataColumn's default of
                // string and every exported value is stored as text.
                nc.DataType = c.DataType;
                nc.Caption = c.Caption;
                dtExport.Columns.Add(nc);
            }

            foreach (DataRow r in dt.Rows)
            {
                DataRow nr = dtExport.NewRow();
                foreach (DataColumn c in dtExport.Columns)
                {
                    nr[c.ColumnName] = r[c.ColumnName];
                }
                dtExport.Rows.Add(nr);
            }

            List<DataTable> tables = new List<DataTable>();
            tables.Add(dtExport);
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(dtExport.TableName, tables, "");

        }
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string kw = this.txtKeyWords.Text.Trim();
            // A keyword equal to the tooltip placeholder text is treated as no keyword.
            if (kw == this.keywords_ToolTip)
            { kw = ""; }

            string searchfield = this.ddlSearchField.SelectedValue;
            //searchtype值说明：1:模糊查询   2:精确查询
            string seachtype = "1";
            string daterule = this.ddlDateRule.SelectedValue;
            string begindate = this.txtBeginDate.Text.Trim();
            string enddate = this.txtEndDate.Text.Trim();

            // Only the keyword is URL-encoded; the field code, dates and rule are appended as they
            // are.
            string param = "keywords=" + Server.UrlEncode(kw) + "&searchfield=" + searchfield + "&seachtype=" + seachtype + "&begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=1";
            // An existing pagesize value is carried over so that the page size survives the search
            // redirect.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                param += "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + param, true);
        }
        /// <summary>
        /// Exposes this page's repeater to the paging base class as its main data control.
        /// </summary>
        protected override global::System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return this.myRepeater; }
        }
    }
}
