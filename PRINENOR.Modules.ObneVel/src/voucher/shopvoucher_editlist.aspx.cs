/*
 * Lists a shop's vouchers with keyword and date filters, paging and Excel export. On the first
 * request, Page_Load builds a SQL WHERE fragment in SqlCondition from query-string values and
 * stores the matching row count in RdCnt. Later paging requests come through Act, which loads one
 * page with LoadMainData and places the repeater's rendered HTML in result. btnSearch_Click does
 * not filter itself; it redirects to the same page with the form values in the query string, so
 * Page_Load rebuilds the filter. The export handler reads every row that matches the same
 * condition and copies five columns into a new table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Globalization;

using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Log;
using PRINENOR.Controls;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business.Voucher;

namespace PRINENOR.Modules.ObneVel.voucher
{
    public class shopvoucher_editlist : BasePage_EditList_Pager_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;

        /// <summary>
        /// One data-access object serves the count, page and export calls; each page instance
        /// creates its own.
        /// </summary>
        Voucher voucher = new Voucher();

        /// <summary>
        /// Gives the paging base class the repeater that holds the list rows.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return myRepeater; }
        }
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // The hidden page index is saved and the filter is rebuilt only on a non-postback
                // request.
                this.SaveCurrentPageIndex(hfCurrPage);

                // IfSearch starts false and becomes true once any keyword or date filter is added.
                this.IfSearch = false;
                // This always-true seed lets each filter be appended as " AND ..."; with no
                // parameters it stays "1>0" and matches all rows.
                this.SqlCondition = "1>0";
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchfield"]);
                // A keyword filter needs both keywords and searchfield. For example, keywords=abc
                // with searchfield=1 and no searchtype gives "1>0 AND Voucher_Name LIKE '%abc%'".
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {
                    this.SqlCondition += " AND";
                    txtKeyWords.Text = keywords;
                    string searchColumn = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        // Only searchfield 1 maps to a column; any other value throws.
                        if (searchField == "1") { searchColumn = "Voucher_Name"; }
                        else { throw new Exception("未知的searchField:" + searchColumn); }
                    }
                    this.SqlCondition += " " + searchColumn;//关键字范围
                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchtype"]);
                    // searchtype 1 is a substring match and 2 is an exact match; a missing
                    // searchtype also gives a substring match.
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                        {
                            this.SqlCondition += " LIKE '%" + keywords + "%'";
                        }
                        else if (searchType == "2")
                        {
                            this.SqlCondition += " ='" + keywords + "'";
                        }
                    }
                    else
                    {
                        this.SqlCondition += " LIKE '%" + keywords + "%'";
                    }
                    this.IfSearch = true;

                }
                string beginDate = this.Request.QueryString["begindate"];
                // The begin date is applied as given and is inclusive.
                if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                {
                    this.SqlCondition += " AND Create_Date>='" + beginDate + "'";
                    this.txtBeginDate.Text = beginDate;
                    this.IfSearch = true;
                }
                string endDate = this.Request.QueryString["enddate"];
                if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                {
                    // The end bound becomes "before the next day", so rows from any time on the
                    // end day are kept. An end date on the 31st rolls to the 1st of the next
                    // month, and formatting with the invariant culture keeps the text in
                    // yyyy-MM-dd form.
                    DateTime _end = System.DateTime.Parse(endDate);
                    string nextDate = _end.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Create_Date<'" + nextDate + "'";
                    this.txtEndDate.Text = endDate;
                    this.IfSearch = true;
                }
                //日期规则
                string daterule = context.GetStringFromQueryString("daterule");
                // This only restores the dropdown. For an unknown value FindByValue returns null,
                // the exception is swallowed, and nothing stays selected because the selection was
                // cleared first.
                if (!string.IsNullOrEmpty(daterule))
                {
                    try 
                    { 
                        ddlDateRule.ClearSelection(); 
                        ddlDateRule.Items.FindByValue(daterule).Selected = true; 
                    } 
                    catch { } 
                }

                // The total row count for the pager uses the same condition that later page loads
                // use.
                this.RdCnt = this.voucher.GetShopVoucherDictDataListCnt(this.ShopCode, this.SqlCondition);
            }
        }

        /// <summary>
        /// Loads one page ordered by descending voucher code and binds it with the pager. On
        /// failure it puts the exception message in result and returns false, and Act then returns
        /// without rendering rows.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = "Voucher_Code DESC";

                DataTable voucherData = this.voucher.GetShopVoucherDictDataList(this.ShopCode, currPage, PageSize, this.SqlCondition, orderBy);
                this.BindDataAndPager(currPage, voucherData);

                return true;

            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }

        }

        /// <summary>
        /// 执行AJAX动作
        /// </summary>
        /// <param name="actName">动作</param>
        /// <param name="customArg">动作参数</param>
        /// <param name="pageIndex">页面索引</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // CompletePageTo recounts the matching rows before loading; PageTo reuses the count
            // already in RdCnt.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    //重新统计行记录数
                    this.RdCnt = this.voucher.GetShopVoucherDictDataListCnt(this.ShopCode, this.SqlCondition);
                }

                bool loaded;
                // Int32.Parse throws if pageIndex is not numeric.
                loaded = this.LoadMainData(Int32.Parse(pageIndex));
                if (!loaded)
                {
                    return;
                }
                System.Web.UI.Control ct = this.myRepeater;
                PRINENOR.Utils.Control vCntrl = new PRINENOR.Utils.Control();
                // The repeater's rendered HTML is stored in result as this action's response.
                this.result = vCntrl.RenderControl(ct);

                return;
            }
            // Other actions expect customArg in the form "ids$stage"; without a '$', reading
            // subArr[1] throws IndexOutOfRangeException.
            string[] subArr = customArg.Split('$');
            string ids = subArr[0];
            string stage = subArr[1];
            if (ids.Length == 0)
            {
                // An empty ids part writes a message prefixed with "ERROR|" and ends the response.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] arrIds = ids.Split(',');
            string strIds = string.Empty;

        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = "Voucher_Code DESC";
            // This overload takes no page arguments, so it reads every row that matches
            // SqlCondition.
            DataTable voucherData = this.voucher.GetShopVoucherDictDataList(this.ShopCode, this.SqlCondition, orderBy);
            
            DataTable dt = new DataTable();
            dt.TableName = "本店代金券";
            List<DataColumn> dcList = new List<DataColumn> { 
                new DataColumn() { ColumnName = "Voucher_Name", Caption = "代金券名称" },
                new DataColumn() { ColumnName = "Face_Value", Caption = "代金券面值" } ,
                new DataColumn() { ColumnName = "Limit_MaxUseTimes_PerDay", Caption = "每日限使用次数" } ,
                new DataColumn() { ColumnName = "Limit_MinConsumeAmount_PerBill", Caption = "限最低消费金额" } ,
                new DataColumn() { ColumnName = "Used_Quantity", Caption = "使用数量" }
            };
            // Only name, type and caption are copied into new columns because a DataColumn can
            // belong to one table only. The template columns never set DataType, so each keeps the
            // default string type.
            foreach (DataColumn columnX in dcList)
            {
                DataColumn columnXN = new DataColumn();
                columnXN.ColumnName = columnX.ColumnName;
                columnXN.DataType = columnX.DataType;
                columnXN.Caption = columnX.Caption;

                dt.Columns.Add(columnXN);
            }

            // Each source row is copied by column name, so all five names must exist in the query
            // result or the indexer throws.
            foreach (DataRow rowX in voucherData.Rows)
            {
                DataRow rowXN = dt.NewRow();
                foreach (DataColumn columnXN in dt.Columns)
                {
                    rowXN[columnXN.ColumnName] = rowX[columnXN.ColumnName];
                }
                dt.Rows.Add(rowXN);

            }

            List<DataTable> list = new List<DataTable>();
            list.Add(dt);

            ExcelHelper.ExportToExcel_AspNet(dt.TableName, list, "");
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string keywords;
            keywords = this.txtKeyWords.Text.Trim();
            // Text equal to the tooltip hint counts as no keyword.
            if (keywords == keywords_ToolTip) { keywords = ""; }
            string searchField =  "1";
            string daterule = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();

            // Only the keywords are URL-encoded. searchfield is fixed at 1, so searches always
            // target Voucher_Name, and with no searchtype Page_Load uses a substring match.
            string url = "keywords=" + Server.UrlEncode(keywords)
                + "&searchfield=" + searchField
                + "&begindate=" + begindate
                + "&enddate=" + enddate
                + "&daterule=" + daterule
                + "&issearch=1";
            // A pagesize already in the query string is carried into the new URL.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // With endResponse set to true, this request stops here, and the redirected GET
            // rebuilds the filter in Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }


    }
}
