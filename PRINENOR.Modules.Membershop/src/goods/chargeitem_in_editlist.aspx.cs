/*
 * Shows a paged list of stock-in bill item records for the current shop, with search, paging and
 * Excel export. On the first request Page_Load builds SqlCondition from query-string filters, or
 * defaults to today's records when issearch is absent, then stores the record count and amount and
 * quantity totals. The search button and the class dropdown put the filters back into the query
 * string and redirect, so every search is a fresh request parsed by Page_Load. Paging arrives
 * through Act with "PageTo", which loads one page with the same condition and renders the repeater
 * into result. Export reruns that condition for all rows.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.Core;
using PRINENOR.FX.Log;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.goods
{
    public class chargeitem_in_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Runs every query on this page: the count, the totals, page loads and the export.
        /// </summary>
        InBill inBill = new InBill();

        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlInClass;
        protected DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.TextBox txtTradingObject;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater rpMain;
        protected HiddenField hfCurrPage;

        /// <summary>
        /// Kept in ViewState so the totals from the first load survive postbacks; Convert.ToDecimal
        /// turns a missing null entry into 0.
        /// </summary>
        protected decimal TotalAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }
        protected decimal TotalQuantity
        {
            get { return Convert.ToDecimal(ViewState["TotalQuantity"]); }
            set { ViewState["TotalQuantity"] = value; }
        }

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                LoadChargeInClass();
                base.SaveCurrentPageIndex(this.hfCurrPage);

                IfSearch = false;
                // Every condition starts with the shop filter, and later filters are appended with
                // AND; the newest bill numbers come first.
                SqlCondition = "Shop_Code='" + ShopCode + "'";
                OrderBy = "Bill_NO DESC,RID ASC";
                if ((Request.QueryString["issearch"] == null))
                {
                    // With no issearch flag the list opens on today: the invariant culture fixes
                    // the yyyy-MM-dd text, and the condition keeps records checked from midnight
                    // today onward.
                    this.txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Check_Date>='" + this.txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    // The values are filtered here, and single quotes are doubled again by
                    // EscapeLiteral when they go into the condition.
                    string keywords =
                        SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField =
                        SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // The keyword filter is added only when both the keyword and the field are
                    // given.
                    if (!String.IsNullOrEmpty(keywords) && !String.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";
                        this.txtKeyWords.Text = keywords;
                        string strFieldName = "";
                        if (!String.IsNullOrEmpty(searchField))
                        {
                            // Field codes 1 to 6 map to columns; any other value throws, and the
                            // exception leaves Page_Load.
                            if (searchField == "1")
                            {
                                strFieldName = "Item_Code";
                            }
                            else if (searchField == "2")
                            {
                                strFieldName = "Item_Name";
                            }
                            else if (searchField == "3")
                            {
                                strFieldName = "Bill_No";
                            }
                            else if (searchField == "4")
                            {
                                strFieldName = "Checker_Name";
                            }
                            else if (searchField == "5")
                            {
                                strFieldName = "Supplier_Name";
                            }
                            else if (searchField == "6")
                            {
                                strFieldName = "Remark";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }

                        this.SqlCondition += " " + strFieldName;

                        // searchRule is fixed to "1", so the keyword always becomes a contains
                        // match; for example field 2 with "ab" appends " AND Item_Name LIKE
                        // '%ab%'".
                        string searchRule = "1";
                        if (!String.IsNullOrEmpty(searchRule))
                        {
                            if (searchRule == "1")
                            {
                                this.SqlCondition += " LIKE '%" + EscapeLiteral(keywords) + "%'";
                            }
                            else if (searchRule == "2")
                            {
                                this.SqlCondition += " ='" + EscapeLiteral(keywords) + "'";
                            }
                        }
                        else
                        {
                            this.SqlCondition += " LIKE '%" + EscapeLiteral(keywords) + "%'";
                        }

                        //若搜索到了，则更新搜索内容
                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            // FindByValue returns null for a value not in the list; the empty
                            // catch absorbs the resulting exception and leaves nothing selected.
                            // The same pattern is used for the class and date-rule dropdowns.
                            this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch
                        {
                        }

                        this.IfSearch = true;
                    }

                    //入库类型
                    string classcode = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("classcode"));
                    if (!string.IsNullOrEmpty(classcode))
                    {
                        // The class filter is an exact match; the empty placeholder value from
                        // LoadChargeInClass skips it.
                        this.SqlCondition += " AND IN_Class_Code='" + EscapeLiteral(classcode) + "'";
                        this.IfSearch = true;
                        try
                        {
                            this.ddlInClass.ClearSelection();
                            this.ddlInClass.Items.FindByValue(classcode).Selected = true;
                        }
                        catch
                        {
                        }
                    }

                    //往来单位名称
                    string tradingobject = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["tradingobject"]);
                    if (!string.IsNullOrEmpty(tradingobject))
                    {
                        // The trading-object filter is a contains match on Supplier_Name.
                        this.SqlCondition += " AND Supplier_Name LIKE '%" + EscapeLiteral(tradingobject) + "%'";
                        this.txtTradingObject.Text = tradingobject;
                        this.IfSearch = true;
                    }

                    //开始时间
                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        // A valid begin date is normalized to a full timestamp for the query,
                        // while the text box keeps the raw string.
                        string tempBeginDate = DateTime.Parse(begindate).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Check_Date>='" + tempBeginDate + "'";
                        this.txtBeginDate.Text = begindate;
                        this.IfSearch = true;
                    }

                    //结束时间
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime tempTime = DateTime.Parse(enddate);
                        // The end date is made inclusive: adding one day, dropping the time and
                        // comparing with a strict < keeps every record through the whole end day.
                        string tempEndDate = tempTime.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Check_Date<'" + tempEndDate + "'";
                        this.txtEndDate.Text = enddate;
                        this.IfSearch = true;
                    }

                    // daterule only restores the dropdown selection; it adds nothing to
                    // SqlCondition.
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
                // The count and totals are computed once, with the final condition, on the initial
                // load only.
                RdCnt = this.inBill.GetBillItemDataListCnt(SqlCondition);

                //统计数量并更新界面
                decimal totalAmount = 0;
                int totalQuantity = 0;
                this.inBill.GetBillItemTotalAmount(SqlCondition, out totalAmount, out totalQuantity);
                this.TotalAmount = totalAmount;
                this.TotalQuantity = totalQuantity;
            }
        }

        private static string EscapeLiteral(string value)
        {
            // Doubles single quotes so the value stays inside its SQL literal; null is returned
            // unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Loads one page with the stored condition and order; on failure it puts the message into
        /// result and returns false so Act does not render.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string tempSort = OrderBy;
                DataTable dt = this.inBill.GetBillItemDataList(currPage, PageSize, SqlCondition, tempSort);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(String actName, String customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                // pageIndex is parsed with int.Parse, so a non-numeric index throws.
                if (!LoadMainData(int.Parse(pageIndex))) return;
                this.result = new Utils.Control().RenderControl(rpMain);
            }
            else
            {
                // Other actions expect customArg shaped as ids$classcode; without a '$' the [1]
                // index throws. An empty ids part writes an ERROR response and ends the request.
                string strClassCode = customArg.Split('$')[1];
                string strRecords = customArg.Split('$')[0];

                if (strRecords.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] records = strRecords.Split(',');
            }
        }


        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string tempSort = OrderBy;
            // Asking for page 1 with int.MaxValue rows returns every record that matches the
            // current condition.
            DataTable dt = this.inBill.GetBillItemDataList(1, int.MaxValue, SqlCondition, tempSort);

            DataTable dtCloned = new DataTable();
            dtCloned.TableName = "商品入库记录";


            // This list sets the export's columns, their order and their captions. New DataColumns
            // default to string, so the copied values end up in string columns.
            foreach (DataColumn dcOld in new List<DataColumn>() { 
                new DataColumn(){ ColumnName = "Bill_No",Caption="入库单号"},
                new DataColumn(){ ColumnName = "In_Class_Name",Caption="入库类型"},
                new DataColumn(){ ColumnName = "Item_Code" ,Caption="商品编码"},
                new DataColumn(){ ColumnName = "Item_Name" ,Caption="商品名称"},
                new DataColumn(){ ColumnName = "Item_Spec" ,Caption="规格"},
                new DataColumn(){ ColumnName = "Unit",Caption="单位"},
                new DataColumn(){ ColumnName = "Price" ,Caption="入库单价"},
                new DataColumn(){ ColumnName = "Quantity" ,Caption="入库数量"},
                new DataColumn(){ ColumnName = "Amount" ,Caption="入库金额"},
                new DataColumn(){ ColumnName = "Check_Date" ,Caption="入库日期"},
                new DataColumn(){ ColumnName = "Supplier_Name" ,Caption="往来单位"},
                new DataColumn(){ ColumnName = "Remark" ,Caption="备注"},
                new DataColumn(){ ColumnName = "Checker_Name" ,Caption="操作员"}
            })
            {
                DataColumn newDC = new DataColumn();
                newDC.ColumnName = dcOld.ColumnName;
                newDC.DataType = dcOld.DataType;
                newDC.Caption = dcOld.Caption;
                dtCloned.Columns.Add(newDC);
            }

            foreach (DataRow orgRow in dt.Rows)
            {
                DataRow newDr = dtCloned.NewRow();
                foreach (DataColumn item in dtCloned.Columns)
                {
                    // Each listed column name must exist in the query result, or the indexer
                    // throws.
                    newDr[item.ColumnName] = orgRow[item.ColumnName];
                }
                dtCloned.Rows.Add(newDr);
            }

            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(dtCloned);


            // The sheet and file take their name from TableName.
            ExcelHelper.ExportToExcel_AspNet(dtCloned.TableName, dtList, "");
        }


        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to the tooltip placeholder counts as no keyword.
            string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
            string classcode = this.ddlInClass.SelectedValue;
            string tradingobject = this.txtTradingObject.Text.Trim();
            string daterule = this.ddlDateRule.SelectedValue;
            string begindate = this.txtBeginDate.Text.Trim();
            string enddate = this.txtEndDate.Text.Trim();

            // Only the keywords and the trading object are URL-encoded; issearch=1 sends the next
            // Page_Load into the filtering branch.
            string sqlContext = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&tradingobject=" + Server.UrlEncode(tradingobject) + "&classcode=" + classcode + "&begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=1";

            // The page size is carried into the new URL so it survives the search.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                sqlContext += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // The redirect ends the response, so the search takes effect only through the new
            // request.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + sqlContext, true);
        }

        protected void ddlInClass_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the class reruns the search with all current inputs.
            this.btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 获得入库类型
        /// </summary>
        public void LoadChargeInClass()
        {
            InClass inClass = new InClass();
            // An empty filter loads every class, ordered by Class_Code.
            DataTable dt = inClass.GetDataList("", "Class_Code ASC");
            this.ddlInClass.DataSource = dt;
            this.ddlInClass.DataTextField = "Class_Name";
            this.ddlInClass.DataValueField = "Class_Code";
            this.ddlInClass.DataBind();

            // The placeholder at index 0 has an empty value, so choosing it turns the class filter
            // off.
            this.ddlInClass.Items.Insert(0, new ListItem("入库类型", ""));
        }

        /// <summary>
        /// Gives the base pager the repeater it binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }
    }
}
