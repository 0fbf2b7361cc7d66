/*
 * Ranks a shop's charge items by sales over a date range, listing every item even if it sold
 * nothing in that range. The first load settles the begin date, end date and sort order,
 * defaulting to this month so far sorted by TotalCharges descending. It packs them as
 * begin|end|order into hfSQLCondition and leaves the count at 0 with one page. LoadMainData
 * expects its sqlCondition in that same form: it splits it back into view state, asks Stat for the
 * ranking, pads it through RebuildData, sets the real count and total amount, and renders the
 * repeater. An act=PageTo request writes PageTo's output and ends the response.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.MembershopMobile.query.stat
{
    /// <summary>
    /// 充值项目销售排名
    /// </summary>
    public partial class chargeitem_salerank_list : MembershopMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        #region 视图状态
        /// <summary>
        /// 获取或设置计算的开始日期
        /// </summary>
        protected string BeginDate
        {
            // ToString on a missing entry throws, so BeginDate must be assigned before it is read;
            // both Page_Load branches and LoadMainData assign it.
            get { return ViewState["BeginDate"].ToString(); }
            set { ViewState["BeginDate"] = value; }
        }

        /// <summary>
        /// 获取或设置计算的结束日期
        /// </summary>
        protected string EndDate
        {
            // Has the same rule as BeginDate: it must be assigned before the first read.
            get { return ViewState["EndDate"].ToString(); }
            set { ViewState["EndDate"] = value; }
        }

        /// <summary>
        /// 总金额
        /// </summary>
        public decimal TotalAmount
        {
            // Reads as 0 until a value is stored; LoadMainData sets it only when the ranking has
            // rows.
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }
        #endregion

        #region 业务模型对象
        /// <summary>
        /// Supplies the ranking query used by LoadMainData.
        /// </summary>
        Stat statObj = new Stat();
        #endregion

        #region 页面Load
        void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act marks a partial request; without it the page renders normally.
            string action = this.Request.QueryString["act"];

            #region 分支1-处理Ajax请求,返回页面局部数据
            if (!string.IsNullOrEmpty(action))
            {
                bool ifSucess = false;
                string errorDesc = null;
                string content = string.Empty;

                switch (action)
                {
                    case "PageTo":
                        content = PageTo();
                        Response.Write(content);
                        Response.End();
                        // Response.End stops the request here, so a valid PageTo never reaches the
                        // error branch.
                        return;

                    default:
                        errorDesc = "未知的参数值：act=" + action;
                        break;
                }

                if (ifSucess)
                {
                    this.ResponseOk();
                }
                else
                {
                    this.ResponseError(errorDesc);
                }
            }
            #endregion

            #region 分支2-正常页面访问
            else
            {
                if (!Page.IsPostBack)
                {
                    this.SaveCurrentPageIndex(hfCurrPage);

                    #region 检索条件
                    IfSearch = false;

                    // The total and the sort order are reset on each first load, before either
                    // query branch fills them.
                    TotalAmount = 0.0M;

                    OrderBy = string.Empty;

                    #region 快捷查询
                    if (Request.QueryString["issearch"] == null)
                    {
                        // The default range runs from the first of the current month to today: on
                        // the 20th it covers the 1st through the 20th.
                        DateTime now = DateTime.Today;
                        DateTime firstDay = new DateTime(now.Year, now.Month, 1);
                        DateTime lastDay = DateTime.Today;
                        txtBeginDate.Text = BeginDate = firstDay.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        txtEndDate.Text = EndDate = lastDay.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        OrderBy = "TotalCharges DESC";

                        ltStatDateRange.Text = DateHelper.GetShortDateString(firstDay, "MM.dd") + " ~ " + DateHelper.GetShortDateString(lastDay, "MM.dd");
                    }

                    #endregion

                    #region 组合查询
                    else
                    {
                        string beginDate = Request.QueryString["begindate"];
                        if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                        {
                            txtBeginDate.Text = beginDate;

                            BeginDate = beginDate;

                            ltStatDateRange.Text = DateTime.Parse(beginDate).ToString("yyyy.MM.dd", CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            // Without a valid begin date, a fixed early date is used, so the range
                            // is open at the start.
                            BeginDate = "1900-01-01";
                        }

                        string endDate = Request.QueryString["enddate"];
                        if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                        {
                            txtEndDate.Text = endDate;

                            EndDate = endDate;

                            ltStatDateRange.Text += " ~ " + DateTime.Parse(endDate).ToString("MM.dd", CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            // Without a valid end date, the range ends today.
                            EndDate = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        }


                        // For a single-day range, the label collapses to 今天 or one MM.dd date. The
                        // raw query strings are compared, so both must be written identically.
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

                        #region 设置分页排序
                        string orderby = context.GetStringFromQueryString("orderby");
                        orderby = SecurityHelper.FiltrateSqlInjectionCharacters(orderby);
                        if (!string.IsNullOrEmpty(orderby))
                        {
                            // The query value uses | between column and direction, so
                            // TotalCharges|ASC becomes TotalCharges ASC. The replacement also
                            // keeps | out of OrderBy, which the three-part hfSQLCondition split
                            // depends on.
                            OrderBy = orderby.Replace("|", " ");
                        }
                        #endregion
                    }
                    #endregion

                    #region 设置分页排序
                    if (string.IsNullOrEmpty(OrderBy))
                    {
                        OrderBy = "TotalCharges DESC";
                    }
                    #endregion

                    #region 设置分页数据
                    // These are placeholders; the real count is known only after LoadMainData
                    // fetches and pads the ranking.
                    RdCnt = 0;
                    PageCnt = 1;
                    // The order begin, end, order must match the indexes LoadMainData splits on.
                    hfSQLCondition.Value = BeginDate + "|" + EndDate + "|" + OrderBy;
                    hfRdCnt.Value = RdCnt.ToString();
                    hfPageCnt.Value = PageCnt.ToString();
                    hfPageSize.Value = PageSize.ToString();
                    #endregion
                    #endregion
                }
            }
            #endregion
        }
        #endregion

        #region 投影主数据到模板页
        /// <summary>
        /// 投影主数据到模板页
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="sqlCondition">检索条件</param>
        /// <param name="result">处理结果</param>
        /// <returns>投影动作是否成功</returns>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                #region 加载数据
                BeginDate = sqlCondition.Split('|')[0];
                EndDate = sqlCondition.Split('|')[1];
                OrderBy = sqlCondition.Split('|')[2];

                DateTime beginDate = DateTime.Parse(BeginDate);
                // One day is added to make an exclusive bound that still covers the whole end day:
                // an end date of the 5th queries up to, but not including, the 6th.
                DateTime endDate = DateTime.Parse(EndDate).AddDays(1);

                DataTable dtbTarget = null;
                DataTable dtbSource = statObj.GetChargeItemSaleRankDataList(base.ShopCode, beginDate, endDate, OrderBy);
                // RebuildData adds the zero rows to dtbSource itself and returns a re-sorted copy
                // in dtbTarget. The count below therefore includes the padded items, while the sum
                // is unchanged because they carry 0.
                RebuildData(dtbSource, out dtbTarget);
                
                if (dtbSource != null && dtbSource.Rows.Count > 0)
                {
                    RdCnt = dtbSource.Rows.Count;
                    // The sum runs over all rows of the ranking, not just the current page.
                    TotalAmount = Convert.ToDecimal(dtbSource.Compute("SUM(TotalCharges)", ""));
                }
                #endregion

                #region 向页面后台控件绑定数据源
                // The padded, re-sorted table is what gets bound and paged.
                base.BindDataAndPager(currPage, dtbTarget);
                #endregion

                #region 加载主数据到页面
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                #endregion

                return true;
            }
            catch (Exception ex)
            {
                // On any failure, including a bad split or date in sqlCondition, the message
                // becomes the result and false is returned.
                result = ex.Message;
                return false;
            }

        }

        /// <summary>
        /// 构建结果集
        /// </summary>
        /// <param name="dtbSrc"></param>
        /// <param name="dtbTarget"></param>
        private void RebuildData(DataTable dtbSrc, out DataTable dtbTarget)
        {
            dtbTarget = null;

            // The combined list is capped at 1000 rows. If the ranking already has that many,
            // nothing is padded and dtbTarget stays null.
            int total = 1000;
            int dtbSrcCnt = dtbSrc.Rows.Count;
            if (dtbSrcCnt >= total)
            {
                return;
            }

            DataRow dr = null;
            // Only this many zero rows may be added; for example, 990 ranked items leave room for
            // 10.
            int residue = total - dtbSrcCnt;
            // Items are visited in Item_Code order, so when the cap is reached, the lowest codes
            // are the ones padded.
            DataTable dtbItems = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItem.GetDataList("", "Item_Code ASC");
            int j = 0;

            foreach (DataRow row in dtbItems.Rows)
            {
                if (j >= residue)
                {
                    break;
                }

                string itemCode = row["Item_Code"].ToString();
                string itemName = row["Item_Name"].ToString();
                string unit = row["Unit"].ToString();
                decimal totalCharges = 0.0M;
                decimal totalQuantity = 0.0M;
                // An item with any row in the ranking is skipped. Only items missing from it get a
                // zero row, and j counts those additions.
                DataRow[] drs = dtbSrc.Select("Item_Code='" + itemCode + "'");
                if (drs == null || drs.Length == 0)
                {
                    dr = dtbSrc.NewRow();
                    dr["Item_Code"] = itemCode;
                    dr["Item_Name"] = itemName;
                    dr["Unit"] = unit;
                    dr["TotalCharges"] = totalCharges;
                    dr["TotalQuantity"] = totalQuantity;
                    dtbSrc.Rows.Add(dr);
                    j++;
                }
            }

            // Re-sorting with the same OrderBy places the zero rows among the ranked ones, for
            // example at the end under TotalCharges DESC.
            DataRow[] dataRows = dtbSrc.Select("", OrderBy);
            // Clearing the parameter drops only this local reference; the caller's table keeps the
            // added rows.
            dtbSrc = null;
            dtbTarget = dataRows.CopyToDataTable();
        }
        #endregion

        #region 加载主数据的web容器
        protected override Repeater RpMainData
        {
            // Tells the base paging code which repeater holds the ranking rows.
            get { return rpMain; }
        }
        #endregion
    }
}
