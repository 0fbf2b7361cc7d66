/*
 * Lists the current shop's outbound bills page by page, each with its item lines. On the first
 * load it builds a raw SQL condition from the query string (shop, keywords, out class, begin and
 * end date), stores the record count, page count and condition in hidden fields, and keeps the
 * total amount of all matching items in ViewState. Later AJAX requests with act=PageTo write back
 * a rendered page. LoadMainData reads one page of bills, then loads all their item lines in one
 * query into BillItemsAll, which rpMain_ItemDataBound filters per bill while the repeater binds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web.UI.WebControls;
using PRINENOR.Utils;

namespace PRINENOR.Modules.MembershopMobile.goods
{
    using System.Globalization;
    using PRINENOR.FX.WebBase;
    using PRINENOR.Modules.Membershop.Core.Business.Goods;
    using PRINENOR.Modules.MembershopMobile.WebBase;

    public partial class chargeitem_out_editlist : BasePage_EditList_Pager_NoFresh_Model1
    {
        /// <summary>
        /// One OutBill instance serves the count and total queries on load and the page queries in
        /// LoadMainData.
        /// </summary>
        private OutBill outBill = new OutBill();

        /// <summary>
        /// 全部出库明细。
        /// </summary>
        private DataTable BillItemsAll { get; set; }

        /// <summary>
        /// 出库金额总计。
        /// </summary>
        protected decimal TotalAmount
        {
            // ViewState keeps the total across postbacks; before it is set the entry is null,
            // which Convert.ToDecimal turns into 0.
            get { return Convert.ToDecimal(this.ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }

        #region Pager（列表页需要的事件和方法）

        private void Page_Load(object sender, EventArgs e)
        {
            #region 响应AJAX请求
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                bool operateSuccess = false;
                string errorInfo = null;
                string actionReturnValue = string.Empty;

                switch (act)
                {
                    case "PageTo":

                        actionReturnValue = PageTo();

                        Response.Write(actionReturnValue);
                        // Response.End stops the page here, so the client receives only the PageTo
                        // output and no page markup.
                        Response.End();

                        return;
                }

                // Any act other than PageTo ends here; operateSuccess is never set true, so
                // ResponseError always answers.
                errorInfo = "未知的参数值：act=" + act;

                if (operateSuccess)
                {
                    ResponseOk();
                    return;
                }

                ResponseError(errorInfo);
                return;
            }
            #endregion

            if (!Page.IsPostBack)
            {
                // The class list has to be bound before the class-code filter below, because
                // FindByValue looks up its items.
                LoadOutClass();

                SaveCurrentPageIndex(this.hfCurrPage);

                #region 初始化查询条件

                this.IfSearch = false;
                // Every later filter is appended as SQL text beginning with AND, so the shop
                // filter always stays first.
                this.SqlCondition = "Shop_Code='" + ShopCode + "'";

                // 初始化开始日期为今天
                if (Request.QueryString["issearch"] == null)
                {
                    // Without issearch the list defaults to bills checked from today on, and the
                    // date label shows today.
                    this.txtBeginDate.Text = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Check_Date>='" + this.txtBeginDate.Text + "'";

                    this.IfSearch = true;

                    ltStatDateRange.Text = "今天";
                }
                else
                {
                    // 初始化搜索框关键词
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);

                    // 日期维度：本日/本月/本年，用于指定统计日期范围
                    string condDateUnit = "1";

                    // condDateUnit is fixed to "1", so this branch depends only on whether
                    // keywords were given.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(condDateUnit))
                    {
                        // A keyword matches anywhere in either the receiver name or the bill
                        // number.
                        this.SqlCondition +=
                            " AND (Receiver_Name LIKE '%" + keywords + "%' OR Bill_No LIKE '%" + keywords + "%')";

                        this.IfSearch = true;

                        // 初始化关键词
                        txtKeywords.Text = keywords;
                        // Both search boxes show the same keyword so either form resubmits it.
                        txtKeywords2.Text = keywords;
                    }

                    // 初始化分类查询条件
                    string classCodeCond = SecurityHelper.FiltrateSqlInjectionCharacters(((BaseRoot)this).context.GetStringFromQueryString("classcode"));

                    if (!string.IsNullOrEmpty(classCodeCond))
                    {
                        this.SqlCondition += " AND Out_Class_Code='" + classCodeCond + "'";
                        this.IfSearch = true;

                        // 绑定下拉框
                        try
                        {
                            ddlOutClass.ClearSelection();
                            // For a code missing from the list FindByValue returns null; the
                            // resulting exception is swallowed, so the filter still applies but no
                            // item is selected.
                            ddlOutClass.Items.FindByValue(classCodeCond).Selected = true;
                        }
                        catch
                        {
                            ;
                        }
                    }

                    // 初始化日期统计范围

                    // 开始日期
                    string beginDate = Request.QueryString["begindate"];

                    // The begin date is inclusive and is written into the SQL only after it parses
                    // as a date.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        this.SqlCondition += " AND Check_Date>='" + beginDate + "'";
                        this.IfSearch = true;

                        ltStatDateRange.Text = DateTime.Parse(beginDate).ToString("yyyy.MM.dd", CultureInfo.InvariantCulture);

                        this.txtBeginDate.Text = beginDate;
                    }

                    // 结束日期
                    string endDate = Request.QueryString["enddate"];

                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime dt = DateTime.Parse(endDate);
                        // The end date is made inclusive by comparing with the start of the next
                        // day: an end date of the 5th becomes Check_Date < the 6th, so bills at
                        // any time on the 5th still match.
                        DateTime dtNextDay = dt.AddDays(1);

                        string nextDay = dtNextDay.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        this.SqlCondition += " AND Check_Date<'" + nextDay + "'";

                        this.IfSearch = true;

                        ltStatDateRange.Text += " ~ " + DateTime.Parse(endDate).ToString("MM.dd", CultureInfo.InvariantCulture);

                        this.txtEndDate.Text = endDate;
                    }

                    // When begin and end are the same valid date, the range label is replaced by
                    // "今天" for today or by a single MM.dd for any other day.
                    if (!string.IsNullOrEmpty(beginDate) && beginDate.Equals(endDate) &&
                        DataValidator.IsDateTime(beginDate))
                    {
                        if (beginDate.Equals(DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)))
                        {
                            ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            ltStatDateRange.Text = DateTime.Parse(beginDate).ToString("MM.dd", CultureInfo.InvariantCulture);
                        }
                    }
                }

                #endregion

                #region 处理分页导航逻辑

                // 获取总数（没有分页的SQL条件的查询结果数量）
                RdCnt = outBill.GetDataListCnt(SqlCondition);

                // 获取总页数
                PageCnt = GetPageCount(RdCnt, PageSize);

                // 保存必要的隐藏域数据
                hfSQLCondition.Value = SqlCondition;
                // The hidden fields keep the query and paging state in the page so later paging
                // requests can reuse them.
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();

                #endregion

                decimal totalAmount = new decimal(0.0);
                int totalCnt = 0;

                // The total covers all bills matching the condition, not only the page shown.
                outBill.GetBillItemTotalAmount(SqlCondition, out totalAmount, out totalCnt);

                this.TotalAmount = totalAmount;
            }
        }

        public void LoadOutClass()
        {
            // An empty condition reads every out class, ordered by code.
            DataTable dt = new OutClass().GetDataList("", "Class_Code ASC");

            ddlOutClass.DataSource = dt;
            ddlOutClass.DataTextField = "Class_Name";
            ddlOutClass.DataValueField = "Class_Code";

            ddlOutClass.DataBind();

            // The blank item is inserted after DataBind so binding does not drop it; selecting it
            // means no class filter.
            ddlOutClass.Items.Insert(0, new ListItem("", ""));
        }

        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition,
                                             out string result)
        {
            result = null;

            try
            {
                string orderby = "Bill_NO DESC";

                DataTable dt = outBill.GetDataList(currPage, PageSize, SqlCondition, orderby);

                #region 新增的查询账单明细的操作

                // 获取总表的自动ID清单
                List<string> masterBillIDList = new List<string>();
                // Collect the RID of each bill on this page to fetch their item lines in one
                // query.
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        string masterBillID = row["RID"].ToString();

                        masterBillIDList.Add(masterBillID);
                    }
                }

                if (masterBillIDList.Count > 0)
                {
                    // For bills with RID 7 and 9 this builds "MasterID IN (7,9)"; page 1 with
                    // int.MaxValue as size returns every matching item line.
                    string condBillItems = "MasterID IN (" + string.Join(",", masterBillIDList.ToArray()) + ")";

                    // 取得子表（账单明细）关联的结果集
                    DataTable dtBillItems = outBill.GetBillItemDataList(1, int.MaxValue, condBillItems, "RID ASC");

                    this.BillItemsAll = dtBillItems;
                }
                #endregion

                // Binding must follow the loading of BillItemsAll, because it raises
                // rpMain_ItemDataBound, which reads that table for each bill.
                BindDataAndPager(currPage, dt);

                // On success result holds the repeater's rendered HTML; on an exception it holds
                // the message and the method returns false.
                result = new Control().RenderControl(rpMain);

                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }

        protected void rpMain_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows carry no bill, so only data rows get item lines.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Repeater rpItems = (Repeater)e.Item.FindControl("rpItems");

                DataRowView rowv = (DataRowView) e.Item.DataItem;

                //账单明细
                string masterBillID = rowv["RID"].ToString();

                // RID is used unquoted in the filter, so the match is numeric; the lines keep RID
                // order.
                DataRow[] drItems = this.BillItemsAll.Select("MasterID=" + masterBillID, "RID ASC");

                if (drItems != null && drItems.Length > 0)
                {
                    // CopyToDataTable throws on an empty row set, which is why the length is
                    // checked first.
                    DataTable dtItems = drItems.CopyToDataTable();
                    rpItems.DataSource = dtItems;
                    rpItems.DataBind();
                }
            }
        }

        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }

        #endregion
    }
}
