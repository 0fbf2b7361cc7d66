/*
 * Lists the current shop's charge-item inbound bills with each bill's line items nested under it,
 * filtered by keyword, bill class and check-date range taken from the query string. On the first
 * GET, Page_Load builds a SQL WHERE fragment, counts the rows and pages, keeps the summed amount
 * in view state, and writes the condition and paging figures to hidden fields. A request with
 * act=PageTo is answered with the base class's PageTo output and ends there. LoadMainData, the
 * override that renders one page of rpMain to an HTML string, first loads every item of the page's
 * bills into BillItemsAll. Only then does it bind, so that rpMain_ItemDataBound can hand each bill
 * its own items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Membershop.Core;
using System.Globalization;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.Log;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Goods;

namespace PRINENOR.Modules.MembershopMobile.goods
{
    /// <summary>
    /// 费用入库单列表
    /// </summary>
    public class chargeitem_in_editlist : BasePage_EditList_Pager_NoFresh_Model1
    {
        /// <summary>
        /// Shared data-access object used for the row count, the amount total, the page of bills
        /// and the bulk item query.
        /// </summary>
        private InBill inBill = new InBill();

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtKeywords;

        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.HiddenField hfRdCnt;
        protected System.Web.UI.WebControls.HiddenField hfPageSize;
        protected System.Web.UI.WebControls.HiddenField hfPageCnt;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;

        protected System.Web.UI.WebControls.HiddenField hfSQLCondition;
        protected System.Web.UI.WebControls.HiddenField hfCustomArgs;
        protected System.Web.UI.HtmlControls.HtmlGenericControl noteBar;
        protected System.Web.UI.WebControls.Literal ltStatDateRange;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.DropDownList ddlInClass;
        protected PRINENOR.Controls.TextBox txtKeywords2;

        /// <summary>
        /// 当查询结果的金额总数
        /// </summary>
        protected decimal TotalAmount
        {
            // Reads from view state so the total survives postbacks; before anything is stored,
            // Convert.ToDecimal of null gives 0.
            get { return System.Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }

        /// <summary>
        /// 存放当前查询结果的子表数据集
        /// </summary>
        private DataTable BillItemsAll { get; set; }

        private void Page_Load(object sender, System.EventArgs e)
        {
            #region 页面请求类型判断（比如执行删除等操作）

            // A non-empty act marks an Ajax-style request that is answered directly, with no
            // normal page rendering.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool ok = false;
                string error = null;
                string result = string.Empty;
                switch (act)
                {
                    case "PageTo":
                        result = PageTo();
                        Response.Write(result);
                        // Response.End stops the request here, so the PageTo result is the whole
                        // response and the code after the switch does not run for it.
                        Response.End();
                        break;

                    default:
                        error = "未知的参数值：act=" + act;
                        break;
                }//~switch

                // Only the default case reaches this point, and ok is still false there, so an
                // unknown act always gets ResponseError with the message built above.
                if (ok)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(error);
                }
                return;
            }//~if
            #endregion

            if (!Page.IsPostBack)
            {
                //--初始化单据类别的下拉列表
                LoadInClass();

                //--保存当前页的页标到客户端的
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // Every condition starts with the current shop restriction, and each later filter
                // is appended with " AND ".
                SqlCondition = "Shop_Code='" + ShopCode + "'";

                // With no issearch parameter, the default view shows bills checked from the start
                // of today onward, with no upper bound.
                if (Request.QueryString["issearch"] == null)
                {
                    //--默认加载的时候(因为此时为空)
                    txtBeginDate.Text = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    SqlCondition = SqlCondition + " AND Check_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                    ltStatDateRange.Text = "今天";
                }
                else
                {
                    // The keyword is passed through the filtering helper before use, then matched
                    // as a substring of either the supplier name or the bill number.
                    string keyword = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = "1";
                    if (!string.IsNullOrEmpty(keyword) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition = SqlCondition + " AND (Supplier_Name LIKE '%" + keyword + "%' OR Bill_No LIKE '%" + keyword + "%')";

                        this.txtKeywords.Text = keyword;
                        IfSearch = true;
                        this.txtKeywords.Text = keyword;

                        this.txtKeywords2.Text = keyword;
                    }

                    // An empty or absent classcode adds no class filter; this matches the blank
                    // first entry in ddlInClass.
                    string classCode = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("classcode"));
                    if (!string.IsNullOrEmpty(classCode))
                    {
                        SqlCondition = SqlCondition + " AND IN_Class_Code='" + classCode + "'";
                        IfSearch = true;
                        //--赋值
                        try
                        {
                            ddlInClass.ClearSelection();
                            // FindByValue returns null for a code not in the list, which throws
                            // here; the empty catch then leaves the dropdown with nothing selected
                            // while the filter still applies.
                            ddlInClass.Items.FindByValue(classCode).Selected = true;
                        }
                        catch { }
                    }//~if

                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is appended only after DataValidator accepts it, and it is
                    // used as an inclusive lower bound.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition = SqlCondition + " AND Check_Date>='" + beginDate + "'";
                        IfSearch = true;
                        ltStatDateRange.Text = DateTime.Parse(beginDate).ToString("yyyy.MM.dd", CultureInfo.InvariantCulture);
                        //--赋值
                        this.txtBeginDate.Text = beginDate;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime endDay = DateTime.Parse(endDate);
                        // The end bound is exclusive and moved one day on, so a given end day D
                        // becomes Check_Date < D+1 in yyyy-MM-dd. Records checked at any time on D
                        // are still included.
                        DateTime dayAfterEnd = endDay.AddDays(1);
                        string formatDate = dayAfterEnd.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        SqlCondition = SqlCondition + " AND Check_Date<'" + formatDate + "'";
                        IfSearch = true;
                        // The label reads "yyyy.MM.dd ~ MM.dd" when both dates are given, and " ~
                        // MM.dd" alone when only the end date is given.
                        ltStatDateRange.Text = ltStatDateRange.Text + " ~ " + DateTime.Parse(endDate).ToString("MM.dd", CultureInfo.InvariantCulture);
                        //--赋值
                        this.txtEndDate.Text = endDate;
                    }

                    // A single-day range replaces the label with "今天" if that day is today, and
                    // otherwise with just "MM.dd".
                    if (!string.IsNullOrEmpty(beginDate) && beginDate.Equals(endDate) && DataValidator.IsDateTime(beginDate))
                    {
                        if (beginDate.Equals(DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)))
                        {
                            ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            //--显示为"MM.dd"的形式
                            ltStatDateRange.Text = DateTime.Parse(beginDate).ToString("MM.dd", CultureInfo.InvariantCulture);
                        }
                    }
                }//~if(Request.QueryString["issearch"]==null)

                #region 计算总记录数
                // The count uses the full condition, so the page count below covers exactly the
                // filtered set.
                this.RdCnt = inBill.GetDataListCnt(SqlCondition);
                #endregion

                #region 计算总页数
                PageCnt = base.GetPageCount(this.RdCnt, this.PageSize);
                #endregion

                // Puts the condition and paging figures on the rendered page in hidden fields,
                // next to the current page index saved earlier.
                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = this.RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = this.PageSize.ToString();

                #region 查询总金额
                decimal totalAmount = 0.0M;
                int totalQty = 0;
                // Sums the amount over the items of all matching bills, not only the first page;
                // the quantity total is not kept.
                inBill.GetBillItemTotalAmount(this.SqlCondition, out totalAmount, out totalQty);
                this.TotalAmount = totalAmount;
                #endregion
            }//~if
        }//~method


        /// <summary>
        /// 加载单据类别列表
        /// </summary>
        public void LoadInClass()
        {
            //--从数据库获取数据表
            DataTable dt = new InClass().GetDataList("", "Class_Code ASC");

            // The displayed text is the class name and the value is the class code, which is what
            // the classcode filter compares.
            ddlInClass.DataSource = dt;
            ddlInClass.DataTextField = "Class_Name";
            ddlInClass.DataValueField = "Class_Code";
            ddlInClass.DataBind();

            // Inserted after DataBind so the blank "no class" entry sits first and is not cleared
            // by the binding.
            ddlInClass.Items.Insert(0, new ListItem("", ""));
        }


        /// <summary>
        /// 加载列表数据
        /// </summary>
        /// <param name="currPage">将要加载的页码</param>
        /// <param name="pageSize">每页显示的记录数</param>
        /// <param name="sqlCondition">SQL查询条件</param>
        /// <param name="result">返回的HTML字符串</param>
        /// <returns></returns>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            // result is set first so the out parameter is assigned even on the error path.
            result = null;

            try
            {
                // Sorts by bill number descending, so the highest bill numbers come first on each
                // page.
                string orderBy = "Bill_NO DESC";

                //--从数据库获取数据表
                DataTable dt = inBill.GetDataList(currPage, this.PageSize, SqlCondition, orderBy);

                List<string> query = new List<string>();
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            // Collects each master bill's RID so that all of the page's items can
                            // be fetched with one query.
                            var id = dr["RID"].ToString();
                            query.Add(id);
                        }//~foreach
                    }//~if
                }//~if

                // With no bills on the page, no item query runs and BillItemsAll keeps whatever
                // value it had.
                if (query.Count > 0)
                {
                    // For example, bills with RIDs 3, 5 and 9 give "MasterID IN (3,5,9)".
                    var condition = "MasterID IN (" + string.Join(",", query.ToArray()) + ")";
                    // Page 1 with a size of int.MaxValue fetches every matching item at once. This
                    // must finish before the binding below, because the item handler reads
                    // BillItemsAll while rpMain is bound.
                    BillItemsAll = inBill.GetBillItemDataList(1, int.MaxValue, condition, "RID ASC");
                }

                //--把数据绑定到列表
                base.BindDataAndPager(currPage, dt);

                PRINENOR.Utils.Control c = new PRINENOR.Utils.Control();

                // Renders the bound repeater to an HTML string, which becomes the response body
                // for a page request.
                result = c.RenderControl(rpMain);
                return true;
            }
            catch (Exception ex)
            {
                // On any failure the exception message is passed back as the result and false is
                // returned.
                result = ex.Message;
                return false;
            }
        }//~func

        protected void rpMain_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows have no data item, so only data rows look up
            // nested items.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Repeater rpItems = (Repeater)e.Item.FindControl("rpItems");

                DataRowView dr = (DataRowView)e.Item.DataItem;
                var id = dr["RID"].ToString();

                // Picks this bill's items from the preloaded table. For example, RID 12 gives the
                // filter "MasterID=12", sorted by item RID ascending.
                DataRow[] rows = this.BillItemsAll.Select("MasterID="+ id, "RID ASC");
                if (rows != null)
                {
                    // CopyToDataTable throws on an empty row set, so a bill with no items leaves
                    // rpItems unbound.
                    if (rows.Length > 0)
                    {
                        DataTable dtItems = rows.CopyToDataTable();
                        rpItems.DataSource = dtItems;
                        rpItems.DataBind();
                    }//~if
                }//~if
            }//~if
        }//~method
        #region  各页必须实现的代码=====================

        /// <summary>
        /// Gives the base class the repeater it binds and pages.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }


        #endregion
    }
}
