/*
 * Paged stock-book history for one gift in the current shop, picked by the itemcode query value.
 * On the first request it checks that the gift exists and builds a SQL condition limited to that
 * item and shop. It adds a date range, by default the last month, counts the rows and stores the
 * paging state in hidden fields. A request with act=PageTo writes out what PageTo returns.
 * LoadMainData fetches one page, newest RID first, and returns the rendered myRepeater HTML.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile.gift
{
    using PRINENOR.FX.Core.Config;
    using PRINENOR.BizComponents.SystemBasic.Entities.Models;
    using PRINENOR.Modules.Membershop.Core.Business.Basic;
    using PRINENOR.Modules.Membershop.Core.Business.Gift;
    using PRINENOR.Modules.Membershop.Core.Enums;
    using PRINENOR.Utils;
    using System.Data;

    public partial class gift_stockbook_list : BasePage_EditList_Pager_NoFresh_Model1
    {
        #region Page_Load

        /// <summary>
        /// Public so the markup can show the gift; it is filled only on the first request and stays
        /// an empty GiftInfo on postbacks.
        /// </summary>
        public GiftInfo giftInfo = new GiftInfo();

        private Gift gift = new Gift();
        private StockBook stockBook = new StockBook();

        private void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool isOk = false;
                string errorInfo = null;
                string result = string.Empty;
                switch (act)
                {
                    case "PageTo":
                        result = PageTo();
                        Response.Write(result);
                        Response.End();
                        return;
                }

                // Every act other than PageTo ends in ResponseError, because isOk is never set to
                // true.
                errorInfo = "未知的参数值：act=" + act;
                if (isOk)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(errorInfo);
                }
            }
            else
            {
                // itemcode is checked on every non-act request, postbacks included, and a missing
                // value ends the response.
                string giftCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["itemcode"]);
                if (string.IsNullOrEmpty(giftCode))
                {
                    Response.Write("参数[itemCode]的值无效！");
                    Response.End();
                }

                if (!this.Page.IsPostBack)
                {
                    SaveCurrentPageIndex(hfCurrPage);

                    IfSearch = false;
                    SqlCondition = "Shop_Code='" + ShopCode + "'";

                    giftInfo = gift.GetEntityByCode(giftCode);
                    // An RID of 0 means no gift has that code, and the response ends with a
                    // message.
                    if (giftInfo.RID == 0)
                    {
                        Response.Write("该礼品不存在或已经删除!");
                        Response.End();
                    }

                    // Limits the history to this item and this shop, and marks the list as a
                    // search.
                    SqlCondition += " AND (Item_Code='" + giftCode + "' AND Shop_Code='" + ShopCode + "')";
                    IfSearch = true;

                    // Without issearch the range starts one month before today; AddMonths moves a
                    // day the shorter month lacks back to its last day, so the 31st becomes the
                    // 30th. The label shows that start in yyyy.MM.dd followed by " ~ " and the
                    // current-time text.
                    if (Request.QueryString["issearch"] == null)
                    {
                        var today = DateTime.Today;
                        var searchBeginDate = today.AddMonths(-1);
                        string searchBeginDateStr = searchBeginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date>='" + searchBeginDateStr + "'";
                        IfSearch = true;

                        ltStatDateRange.Text = searchBeginDateStr.Replace("-", ".") + " ~ 当前";
                    }
                    else
                    {
                        string beginDate = Request.QueryString["begindate"];
                        if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                        {
                            SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                            IfSearch = true;
                            // The label starts as the begin date; the end-date step appends " ~
                            // MM.dd" to it.
                            ltStatDateRange.Text = DateTime.Parse(beginDate).ToString("yyyy.MM.dd", CultureInfo.InvariantCulture);
                            txtBeginDate.Text = beginDate;
                        }

                        string endDate = Request.QueryString["enddate"];
                        if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                        {
                            DateTime temp = DateTime.Parse(endDate);
                            // The end date is made inclusive by comparing with "less than the next
                            // day". An end date on the 15th becomes Operate_Date < the 16th, which
                            // keeps all of the 15th.
                            DateTime fix = temp.AddDays(1);

                            string t_endDate = fix.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                            SqlCondition += " AND Operate_Date<'" + t_endDate + "'";
                            IfSearch = true;
                            ltStatDateRange.Text += " ~ " + DateTime.Parse(endDate).ToString("MM.dd", CultureInfo.InvariantCulture);
                            txtEndDate.Text = endDate;
                        }

                        // When begin and end are the same day, the label is replaced by the today
                        // text, or by MM.dd for any other day.
                        if (!string.IsNullOrEmpty(beginDate) && beginDate.Equals(endDate) && DataValidator.IsDateTime(beginDate))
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

                    // The count uses the finished condition, so the page count matches what
                    // LoadMainData returns.
                    RdCnt = stockBook.GetDataListCnt(SqlCondition);
                    PageCnt = GetPageCount(RdCnt, PageSize);
                    hfSQLCondition.Value = SqlCondition;
                    hfRdCnt.Value = RdCnt.ToString();

                    hfPageCnt.Value = PageCnt.ToString();
                    hfPageSize.Value = PageSize.ToString();
                }
            }
        }

        #endregion

        /// <summary>
        /// Fetches one page of stock-book rows with the page's SqlCondition and PageSize, binds
        /// them and renders myRepeater. On an exception it returns the exception message and false.
        /// </summary>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;

            try
            {
                // On the SQL2000 setting RID is cast to int so the sort is numeric; on every other
                // setting RID is sorted as it is stored. Both orders put the highest RID first.
                string orderby = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable temp = stockBook.GetDataList(currPage, PageSize, SqlCondition, orderby);
                BindDataAndPager(currPage, temp);

                // This page's repeater is myRepeater, not rpMain, and RpMainData below returns the
                // same control.
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Gives the base pager the repeater that it binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return myRepeater;
            }
        }
    }
}
