/*
 * Shows the items that one supplier provided to the current shop over a check-date range, with
 * summed amounts, sorted by total amount descending on a single page. Every request without act
 * must carry a supplierCode that names an existing supplier. On the first GET the condition is
 * built from shop, supplier, date range and an optional item-name keyword. The row count comes
 * from running the full statistics query, and the condition, counts and order go into hidden
 * fields. For act=PageTo, the inherited PageTo uses LoadMainData, which reruns the query, stores
 * the amount sum in view state and renders rpMain.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Utils;
using PRINENOR.Controls;

namespace PRINENOR.Modules.MembershopMobile.query.stat
{
    public partial class chargeitem_supplier_provideitemsstat_step2 : PRINENOR.Modules.MembershopMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        /// <summary>
        /// One Stat instance serves both the count query in Page_Load and the data query in
        /// LoadMainData.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.Query.Stat statObj = new PRINENOR.Modules.Membershop.Core.Business.Query.Stat();

        #region 保存商品总金额
        /// <summary>
        /// Kept in ViewState. An unset value reads as 0, because Convert.ToDecimal(null) returns 0.
        /// </summary>
        public decimal TotalAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }
        #endregion

        private void Page_Load(object sender, EventArgs e)
        {
            // Only "PageTo" produces output; any other act value goes to ResponseError, because
            // isSuccess stays false.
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

            // This check sits outside the postback test, so it runs on every request without act.
            // Response.End stops the request when the code is empty.
            string supplierCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["supplierCode"]);
            if (string.IsNullOrEmpty(supplierCode))
            {
                Response.Write("参数[supplierCode]的值无效!");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = true;
                SqlCondition = "Shop_Code='" + ShopCode + "'";
                OrderBy = "TotalAmount DESC";

                #region 校验supplierCode的合法性
                SupplierInfo supplierEntity = PRINENOR.BizComponents.SystemBasic.DataInterface.Supplier.GetEntity(supplierCode);
                // A null entity or one with an empty Supplier_Code counts as missing. The supplier
                // filter is appended only after this check passes.
                if (supplierEntity == null || string.IsNullOrEmpty(supplierEntity.Supplier_Code))
                {
                    Response.Write("该供应商不存在或已经删除!");
                    Response.End();
                }
                SqlCondition += " AND (Supplier_Code='" + supplierCode + "')";
                #endregion

                #region 搜索条件及开始日期-结束日期
                // Without issearch, the range runs from the first of the current month to today
                // and fills both date boxes and the "MM.dd ~ MM.dd" label.
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime beginDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);//默认本月第一天
                    DateTime endDate = DateTime.Today;

                    this.txtBeginDate.Text = DateHelper.GetShortDateString(beginDate);
                    this.txtEndDate.Text = DateHelper.GetShortDateString(endDate);

                    string beginDateString = beginDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The upper bound is exclusive and one day past the end date, so times on the
                    // last day still match. An end date on the 15th becomes Check_Date < the 16th.
                    string endDateString = endDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Check_Date>='" + beginDateString + "' AND Check_Date<'" + endDateString + "'";
                    this.ltStatDateRange.Text = DateHelper.GetShortDateString(beginDate, "MM.dd") + " ~ " + DateHelper.GetShortDateString(endDate, "MM.dd");
                }
                else
                {
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    if (!string.IsNullOrEmpty(keywords))
                    {
                        SqlCondition += " AND (Item_Name LIKE '%" + keywords + "%')";
                        this.txtKeywords.Text = keywords;
                        IfSearch = true;
                        this.txtKeywords2.Text = keywords;
                    }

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
                        // The dates are compared as raw strings, so "今天" appears only when the
                        // query value exactly equals today's yyyy-MM-dd text.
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

                // The count is the row count of the whole unpaged result. PageCnt is fixed at 1,
                // so every row is treated as one page.
                RdCnt = statObj.GetChargeItemSupplierProvideItemsDataList(SqlCondition, OrderBy).Rows.Count;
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
                // Any other value, in any letter case, including a missing one, is replaced, so
                // the rows are always sorted by TotalAmount descending.
                if (!string.Equals(customArgs, "TotalAmount DESC", StringComparison.OrdinalIgnoreCase))
                {
                    customArgs = "TotalAmount DESC";
                }
                DataTable dt = statObj.GetChargeItemSupplierProvideItemsDataList(this.SqlCondition, customArgs);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The sum is recomputed only when rows exist; rows of 10.5 and 20 give 30.5.
                    // With no rows, the earlier view-state value stays.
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
