/*
 * Lists the current shop's gift out bills together with each bill's detail items. On the first
 * plain request, Page_Load binds the out-class dropdown and builds SqlCondition. Without an
 * issearch parameter the list shows only today's bills. Otherwise keywords, class code and a
 * begin/end date range from the query string narrow it. The row and page counts go to hidden
 * fields and the total amount goes to ViewState. For act=PageTo, PageTo's output is written
 * directly. LoadMainData fetches one page of bills, loads all their items with a single query into
 * BillItemsAll, and binds the page. rpMain_ItemDataBound then filters BillItemsAll per bill into
 * the nested rpItems repeater, so the items must be loaded before binding.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Controls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Gift;
using PRINENOR.Utils;
using PRINENOR.Modules.MembershopMobile.WebBase;
using System.Collections.Generic;

namespace PRINENOR.Modules.MembershopMobile.gift
{
    public partial class gift_out_editlist : BasePage_EditList_Pager_NoFresh_Model1
    {

        #region Properties

        /// <summary>
        /// Kept in ViewState so it survives postbacks; Convert.ToDecimal turns a missing entry
        /// (null) into 0.
        /// </summary>
        protected decimal TotalAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }

        /// <summary>
        /// The single business object used for the bill count, the totals, the page rows and the
        /// item rows.
        /// </summary>
        private OutBill outBill = new OutBill();

        /// <summary>
        /// 全部明细
        /// </summary>
        private DataTable BillItemsAll { get; set; }

        #endregion

        #region Event handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act marks an AJAX call; without it the normal page is rendered on first
            // load.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool ajaxIfOK = false;
                string ajaxErrPrefix = null;
                string ajaxData = string.Empty;
                switch (act)
                {
                    // Response.End stops processing here, so only the PageTo data reaches the
                    // client.
                    case "PageTo":
                        ajaxData = PageTo();
                        Response.Write(ajaxData);
                        Response.End();
                        return;
                }

                // Any other act value lands here, and because ajaxIfOK stays false the error
                // response is always sent.
                ajaxErrPrefix = "未知的参数值：act=" + act;
                if (ajaxIfOK) { ResponseOk(); return; }
                ResponseError(ajaxErrPrefix);
            }
            else if (!Page.IsPostBack)
            {
                //绑定出库类别
                LoadInClass();

                // LoadInClass has already filled ddlOutClass, which the classcode branch below
                // needs so it can select a matching item.
                SaveCurrentPageIndex(hfCurrPage);

                //默认初次加载带上查询参数
                IfSearch = false;
                // Every query is limited to the current shop; the filters below are appended to
                // this with AND.
                SqlCondition = "Shop_Code='" + ShopCode + "'";

                // With no issearch parameter the list defaults to bills dated from today onward,
                // and the label reads as today.
                if (Request.QueryString["issearch"] == null)
                {
                    txtBeginDate.Text = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition = SqlCondition + " AND Check_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                    ltStatDateRange.Text = "今天";
                }
                else
                {
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    // category is the constant "1", so only the keywords decide whether the
                    // keyword filter is added.
                    string category = "1";

                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(category))
                    {
                        // Keywords are matched as substrings of the receiver name or the bill
                        // number, and the text boxes are refilled so the search stays visible.
                        SqlCondition = SqlCondition + " AND (Receiver_Name LIKE '%" + keywords + "%' OR Bill_No LIKE '%" + keywords + "%')";
                        txtKeywords.Text = keywords;
                        IfSearch = true;
                        txtKeywords.Text = keywords;
                        txtKeywords2.Text = keywords;
                    }

                    string inClassCode = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("classcode"));
                    if (!string.IsNullOrEmpty(inClassCode))
                    {
                        // Filters by out class code, then tries to show that class as selected in
                        // the dropdown.
                        SqlCondition = SqlCondition + " AND Out_Class_Code='" + inClassCode + "'";
                        IfSearch = true;

                        try
                        {
                            ddlOutClass.ClearSelection();
                            // FindByValue returns null for a code not in the list; the empty catch
                            // then swallows the exception and the filter still applies.
                            ddlOutClass.Items.FindByValue(inClassCode).Selected = true;
                        }
                        catch { }
                    }

                    //统计日期范围
                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        // The begin date is inclusive, and the label shows it as yyyy.MM.dd.
                        SqlCondition = SqlCondition + " AND Check_Date>='" + begindate + "'";
                        IfSearch = true;
                        ltStatDateRange.Text = DateTime.Parse(begindate).ToString("yyyy.MM.dd", CultureInfo.InvariantCulture);

                        txtBeginDate.Text = begindate;
                    }
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime futuredate = DateTime.Parse(enddate);
                        // Comparing with the next day keeps every time on the end date: enddate D
                        // gives Check_Date < D+1 at midnight.
                        DateTime resDate = futuredate.AddDays(1);
                        string tomorrow = resDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        SqlCondition = SqlCondition + " AND Check_Date<'" + tomorrow + "'";
                        IfSearch = true;
                        // Appends the end date as " ~ MM.dd" to the begin-date label; with no
                        // begin date the label starts with " ~ ".
                        ltStatDateRange.Text += " ~ " + DateTime.Parse(enddate).ToString("MM.dd", CultureInfo.InvariantCulture);

                        txtEndDate.Text = enddate;
                    }
                    // When begin and end are the same valid date, the range label is replaced by
                    // the today label or by a single MM.dd.
                    if (!string.IsNullOrEmpty(begindate) && begindate.Equals(enddate) && DataValidator.IsDateTime(begindate))
                    {
                        if (begindate.Equals(DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)))
                        {
                            ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            ltStatDateRange.Text = DateTime.Parse(begindate).ToString("MM.dd", CultureInfo.InvariantCulture);
                        }
                    }
                }
                
                //数据加载
                 this.RdCnt = outBill.GetDataListCnt(SqlCondition);
                // The page count comes from the total row count and PageSize, and is stored in the
                // hidden fields below.
                this.PageCnt = GetPageCount(this.RdCnt, this.PageSize);

                hfSQLCondition.Value = this.SqlCondition;
                hfRdCnt.Value = this.RdCnt.ToString();
                hfPageCnt.Value = this.PageCnt.ToString();
                hfPageSize.Value = this.PageSize.ToString();

                decimal totalAmount = 0;
                int totalItemNum = 0;
                // Totals are computed over the whole condition, not just the first page; the item
                // count is discarded.
                outBill.GetBillItemTotalAmount(this.SqlCondition, out totalAmount, out totalItemNum);
                this.TotalAmount = totalAmount;

            }
        }

        public void LoadInClass()
        {
            // An empty condition loads every out class, sorted by class code.
            var dtWhole = new PRINENOR.Modules.Membershop.Core.Business.Gift.OutClass().GetDataList("", "Class_Code ASC");
            ddlOutClass.DataSource = dtWhole;
            ddlOutClass.DataTextField = "Class_Name";
            ddlOutClass.DataValueField = "Class_Code";
            ddlOutClass.DataBind();

            // The blank first entry means no class is selected by default.
            ddlOutClass.Items.Insert(0, new ListItem("", ""));
        }

        #endregion

        #region 业务处理相关的方法

        /// <summary>
        /// 加载主体数据（AJAX返回）
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlCondition">SQL条件</param>
        /// <returns></returns>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // The newest bill numbers come first.
                string order = "Bill_NO DESC";
                DataTable dt = outBill.GetDataList(currPage, PageSize, SqlCondition, order);

                //获取这些数据的明细
                List<string> masterIDList = new List<string>();
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        string rid = dr["RID"].ToString();
                        masterIDList.Add(rid);
                    }
                }
                if (masterIDList.Count > 0)
                {
                    // The RIDs are joined unquoted, for example rows 5 and 7 give MasterID IN
                    // (5,7); the Count guard above keeps the list from being empty.
                    string billItemSqlCondition = "MasterID IN (" + string.Join(",", masterIDList.ToArray()) + ")";
                    // Page 1 with int.MaxValue as the size fetches every item of the listed bills
                    // in one call.
                    DataTable dtItems = outBill.GetBillItemDataList(1, int.MaxValue, billItemSqlCondition, "RID ASC");
                    this.BillItemsAll = dtItems;
                }
                
                // BillItemsAll is filled above because rpMain_ItemDataBound reads it for each bill
                // row; an empty page binds no rows, so it is never read.
                base.BindDataAndPager(currPage, dt);					//绑定数据
                result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);

                return true;
            }
            catch (Exception ex)
            {
                // On failure the caller receives false and the exception message in place of the
                // HTML.
                result = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 子页面控件绑定方法：禁用、可用(本页面无此功能)
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }

        protected void rpMain_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only data rows carry a DataItem and a nested rpItems; the header, footer and
            // separator rows are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Repeater rpItems = (Repeater)e.Item.FindControl("rpItems");

                DataRowView drv = (DataRowView)e.Item.DataItem;
                string rid = drv["RID"].ToString();

                // Picks this bill's items from the preloaded table in RID order; the length check
                // matters because CopyToDataTable throws on an empty sequence, and a bill with no
                // items leaves rpItems unbound.
                DataRow[] foundRows = this.BillItemsAll.Select("MasterID=" + rid, "RID ASC");
                if (foundRows != null && foundRows.Length > 0)
                {
                    DataTable dt = foundRows.CopyToDataTable<DataRow>();
                    rpItems.DataSource = dt;
                    rpItems.DataBind();
                }
            }
        }

        #endregion
    }
}
