/*
 * Shows, for one charge item of the current shop, its supply sources over a check-date range, with
 * summed quantity and amount, on a single page. Every request without act must carry an itemcode
 * that names an existing charge item. On the first GET the condition is built from shop, item and
 * date range, and the row count comes from running the full source query. The condition, counts
 * and the default order of total amount descending go into hidden fields. For act=PageTo, the
 * inherited PageTo uses LoadMainData, which reruns the query with a checked sort expression,
 * stores both sums in view state and renders rpMain.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.WebBase;
using memberObj = PRINENOR.BizComponents.Member.API;
using shopObj = PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.Modules.Membershop.Core.Business.Query;

namespace PRINENOR.Modules.MembershopMobile.query.stat
{
    public partial class chargeitem_supplysource_analysis : PRINENOR.Modules.MembershopMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        /// <summary>
        /// One Stat instance serves both the count query in Page_Load and the data query in
        /// LoadMainData.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.Query.Stat statObj = new PRINENOR.Modules.Membershop.Core.Business.Query.Stat();

        #region 保存商品总数量及金额
        /// <summary>
        /// Both totals live in ViewState and read as 0 until they are set, because
        /// Convert.ToDecimal(null) returns 0.
        /// </summary>
        public decimal TotalQuantity
        {
            get { return Convert.ToDecimal(ViewState["TotalQuantity"]); }
            set { ViewState["TotalQuantity"] = value; }
        }

        public decimal TotalAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }
        #endregion

        private void Page_Load(object sender, EventArgs e)
        {
            // Only "PageTo" produces output; any other act value goes to ResponseError with the
            // unknown-parameter message, because isSuccess stays false.
            string action = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(action))
            {
                bool isSuccess = false;
                string errMsg = null;
                string result = string.Empty;
                switch (action)
                {
                    case "PageTo":
                        result = PageTo();
                        Response.Write(result);
                        Response.End();
                        return;
                    default:
                        errMsg = "未知的参数值：act=" + action;
                        break;
                }
                if (isSuccess)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(errMsg);
                }
                return;
            }

            // This check runs on every request without act, including postbacks. Response.End
            // stops the request when itemcode is empty.
            string itemCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["itemcode"]);
            if (string.IsNullOrEmpty(itemCode))
            {
                Response.Write("参数[itemCode]的值无效!");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = true;
                SqlCondition = "Shop_Code='" + ShopCode + "'";
                OrderBy = "TotalAmount DESC";

                #region 校验itemCode的合法性
                ChargeItemInfo chargeItemEntity = shopObj.ChargeItem.GetEntityByItemCode(itemCode);
                // A returned entity with RID 0 is treated as not found. The item filter is
                // appended only after this check passes.
                if (chargeItemEntity.RID == 0)
                {
                    Response.Write("该项目不存在或已经删除!");
                    Response.End();
                }
                SqlCondition += " AND (Item_Code='" + itemCode + "')";
                #endregion

                #region 开始日期-结束日期
                // Without issearch, the range runs from the first of the current month to today
                // and fills both date boxes and the "MM.dd ~ MM.dd" label.
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime beginDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);//默认本月第一天
                    DateTime endDate = DateTime.Today;

                    this.txtBeginDate.Text = DateHelper.GetShortDateString(beginDate);
                    this.txtEndDate.Text = DateHelper.GetShortDateString(endDate);

                    string beginDateString = beginDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The upper bound is one day past the end date and exclusive, so an end date
                    // on the 15th becomes Check_Date < the 16th and still takes in the whole 15th.
                    string endDateString = endDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Check_Date>='" + beginDateString + "' AND Check_Date<'" + endDateString + "'";
                    this.ltStatDateRange.Text = DateHelper.GetShortDateString(beginDate, "MM.dd") + " ~ " + DateHelper.GetShortDateString(endDate, "MM.dd");
                }
                else
                {
                    // Each bound applies only if DataValidator.IsDateTime accepts it. A begin date
                    // alone shows "MM.dd", and an end date appends " ~ MM.dd".
                    string beginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Check_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        this.ltStatDateRange.Text = DateHelper.GetShortDateString(DateTime.Parse(beginDate), "MM.dd");
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        string endDateString = DateTime.Parse(endDate).AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Check_Date<'" + endDateString + "'";
                        this.txtEndDate.Text = endDate;
                        this.ltStatDateRange.Text += " ~ " + DateHelper.GetShortDateString(DateTime.Parse(endDate), "MM.dd");
                    }

                    //开始日期与结束日期相同时只显示一天
                    if (!string.IsNullOrEmpty(beginDate) && beginDate.Equals(endDate) && DataValidator.IsDateTime(beginDate))
                    {
                        // The comparison is on raw strings, so "今天" appears only when both query
                        // values exactly equal today's yyyy-MM-dd text. Otherwise the single day
                        // shows as MM.dd.
                        if (beginDate.Equals(DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)))
                        {
                            this.ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            this.ltStatDateRange.Text = DateHelper.GetShortDateString(DateTime.Parse(beginDate), "MM.dd");
                        }
                    }
                }
                #endregion

                // The count is the row count of the whole unpaged result, and PageCnt is fixed at
                // 1, so every row is shown as one page.
                RdCnt = statObj.GetChargeItemSupplierSourceDataList(SqlCondition, OrderBy).Rows.Count;
                PageCnt = 1;
                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();
                hfCustomArgs.Value = OrderBy;
            }
        }

        #region 第三步：加载主数据
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                string customArgs = Request["customArgs"];
                // A non-empty customArgs must be a comma-separated list of names made of word
                // characters, dots or square brackets, each optionally followed by ASC or DESC in
                // any case. "TotalQuantity desc, Item_Name" passes; "TotalAmount;" fails and
                // becomes "TotalAmount DESC". An empty or missing value is passed on unchanged.
                if (!string.IsNullOrEmpty(customArgs) && !Regex.IsMatch(customArgs, @"^\s*[\w\.\[\]]+(\s+(ASC|DESC))?(\s*,\s*[\w\.\[\]]+(\s+(ASC|DESC))?)*\s*$", RegexOptions.IgnoreCase))
                {
                    customArgs = "TotalAmount DESC";
                }
                DataTable dt = statObj.GetChargeItemSupplierSourceDataList(this.SqlCondition, customArgs);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The sums are recomputed only when rows exist; quantities 2 and 3 give 5.
                    // With no rows, both totals keep their earlier view-state values.
                    TotalQuantity = Convert.ToDecimal(dt.Compute("SUM(TotalQuantity)", ""));
                    TotalAmount = Convert.ToDecimal(dt.Compute("SUM(TotalAmount)", ""));
                }
                BindDataAndPager(currPage, dt);

                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return true;

            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 返回主数据的Repeater控件。该控件将调用RenderControl生成Html代码
        /// </summary>
        protected override Repeater RpMainData//用Litter 有问题
        {
            get { return this.rpMain; }
        }
        #endregion
    }
}
