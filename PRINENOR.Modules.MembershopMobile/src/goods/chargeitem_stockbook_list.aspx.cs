/*
 * Shows the stock movement records (StockBook) of one charge item for the current shop as a paged
 * list. On first load, Page_Load checks the itemcode query value and confirms through ChargeItem
 * that the item exists. It then builds SqlCondition from the shop, the item and an optional date
 * range, counts the matching rows, and writes the condition and paging totals into hidden fields.
 * Requests that carry act=PageTo go to the base PageTo instead, and LoadMainData returns one page,
 * newest first, as rendered repeater HTML.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core;
using System.Globalization;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.MembershopMobile.goods
{
    /// <summary>
    /// 商品流水列表
    /// </summary>
    public class chargeitem_stockbook_list : BasePage_EditList_Pager_NoFresh_Model1
    {
        /// <summary>
        /// 当前操作的chargeItemInfo
        /// </summary>
        public ChargeItemInfo chargeItemInfo = new ChargeItemInfo();

        /// <summary>
        /// Used only on first load, to look up the item named by itemcode and reject codes that
        /// have no record.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem chargeItem = new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem();
        private PRINENOR.Modules.Membershop.Core.Business.Goods.StockBook stockBook = new PRINENOR.Modules.Membershop.Core.Business.Goods.StockBook();

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfRdCnt;
        protected System.Web.UI.WebControls.HiddenField hfPageSize;
        protected System.Web.UI.WebControls.HiddenField hfPageCnt;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;

        protected System.Web.UI.WebControls.HiddenField hfSQLCondition;
        protected System.Web.UI.WebControls.HiddenField hfCustomArgs;
        protected System.Web.UI.WebControls.Literal ltStatDateRange;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;

        private void Page_Load(object sender, System.EventArgs e)
        {
            #region 页面请求类型判断（比如执行删除等操作）

            // Any non-empty act value is answered here, and the method returns before the setup
            // below, so the itemcode check and condition building are skipped for it.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool ok = false;
                string error = null;
                string result = string.Empty;
                switch (act)
                {
                    // Response.End stops the request once the HTML is written, so the ok/error
                    // handling after the switch is reached only by unknown act values.
                    case "PageTo":
                        result = PageTo();
                        Response.Write(result);
                        Response.End();
                        break;

                    default:
                        error = "未知的参数值：act=" + act;
                        break;
                }//~switch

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

            // The code passes through SecurityHelper before it is embedded in the condition. An
            // empty value writes a message, and Response.End stops the request, so nothing below
            // runs.
            var qs_itemCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["itemcode"]);
            if (string.IsNullOrEmpty(qs_itemCode))
            {
                Response.Write("参数[itemCode]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                //--保存当前页的页标到客户端的
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // The shop clause comes first so that every later clause can be appended with AND.
                SqlCondition = "Shop_Code='" + ShopCode + "'";

                //--添加这段代码的目的；用于防止hack（因为不加的话这个页面传递的参数将是不受限制的；
                chargeItemInfo = chargeItem.GetEntityByItemCode(qs_itemCode);
                // An RID of 0 is taken to mean the code matched no record, and the request ends
                // before any stock rows are counted.
                if (chargeItemInfo.RID == 0)
                {
                    Response.Write("该项目不存在或已经删除!");
                    Response.End();
                }

                //--附上安全过渡条件
                SqlCondition = SqlCondition + " AND (Item_Code='" + qs_itemCode + "' AND Shop_Code='" + ShopCode + "')";
                IfSearch = true;

                // When there is no issearch parameter at all, the list covers the last month. When
                // issearch is present, even empty, only the begindate and enddate values supplied
                // are applied, so a search with neither shows all dates.
                if (Request.QueryString["issearch"] == null)
                {
                    //--默认加载的时候(因为此时为空)
                    DateTime defaultBeginDay = DateTime.Today.AddMonths(-1);
                    // The invariant culture keeps the yyyy-MM-dd text independent of the server's
                    // regional settings. The label shows the same day with dots instead of dashes.
                    string beginDate = defaultBeginDay.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    SqlCondition = SqlCondition + " AND Operate_Date>='" + beginDate + "'";
                    IfSearch = true;
                    ltStatDateRange.Text = beginDate.Replace("-",".") + " ~ 当前";
                }
                else
                {
                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is applied only when DataValidator.IsDateTime accepts it. The
                    // raw query text goes into the condition and the textbox, while the label gets
                    // the reformatted yyyy.MM.dd.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition = SqlCondition + " AND Operate_Date>='" + beginDate + "'";
                        IfSearch = true;
                        ltStatDateRange.Text = DateTime.Parse(beginDate).ToString("yyyy.MM.dd", CultureInfo.InvariantCulture);
                        //--赋值
                        this.txtBeginDate.Text = beginDate;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end bound is an exclusive limit on the following day, so records
                        // with a time of day on the end date still match: for enddate D the clause
                        // is Operate_Date < D plus one day. The label appends ' ~ MM.dd' to its
                        // current text.
                        DateTime endDay = DateTime.Parse(endDate);
                        DateTime dayAfterEnd = endDay.AddDays(1);
                        string formatDate = dayAfterEnd.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        SqlCondition = SqlCondition + " AND Operate_Date<'" + formatDate + "'";
                        IfSearch = true;
                        ltStatDateRange.Text = ltStatDateRange.Text + " ~ " + DateTime.Parse(endDate).ToString("MM.dd", CultureInfo.InvariantCulture);
                        //--赋值
                        this.txtEndDate.Text = endDate;
                    }

                    // When both dates are the same string, the label becomes '今天' for today or a
                    // single MM.dd. The comparison is on raw text, so the same day written in two
                    // formats is not treated as one day.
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
                // The total is counted with the finished condition, and GetPageCount derives the
                // page count from it and PageSize.
                this.RdCnt = stockBook.GetDataListCnt(SqlCondition);
                #endregion

                #region 计算总页数
                PageCnt = base.GetPageCount(this.RdCnt, this.PageSize);
                #endregion

                // These fields write the condition and paging totals into the rendered page, since
                // the act=PageTo path above skips all of this setup.
                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = this.RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = this.PageSize.ToString();
            }//~if
        }//~method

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
            result = null;

            try
            {
                // On SQL2000 the sort casts RID to int so that it orders numerically; other
                // versions sort on RID directly. The query below uses the page's PageSize and
                // SqlCondition properties, not the pageSize and sqlCondition arguments.
                string orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";

                //--从数据库获取数据表
                DataTable dt = stockBook.GetDataList(currPage, this.PageSize, SqlCondition, orderBy);

                //--把数据绑定到列表
                base.BindDataAndPager(currPage, dt);

                PRINENOR.Utils.Control c = new PRINENOR.Utils.Control();

                // The bound repeater is rendered to an HTML string, which becomes the result.
                result = c.RenderControl(myRepeater);
                return true;
            }
            catch (Exception ex)
            {
                // Any failure while loading or rendering returns false, with the exception message
                // as the result instead of HTML.
                result = ex.Message;
                return false;
            }
        }//~func


        #region  各页必须实现的代码==================

        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }
        #endregion

    }
}
