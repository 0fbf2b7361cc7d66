/*
 * Lists a member's wallet charges page by page, with totals of charges and donations. Without an
 * issearch query value the filter covers the last six months. With it, optional begin and end
 * dates from the query string set the range, and the literal shows whichever range was used. The
 * filter, counts and page size go into hidden fields and the two totals into ViewState.
 * LoadMainData later fetches and renders one page under the same filter, and act=PageTo requests
 * bypass all of this.
 */
using System;
using System.Data;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.MyCenterMobile.WebBase;
using PRINENOR.Utils;
using System.Globalization;

namespace PRINENOR.Modules.MyCenterMobile.account
{
    public partial class walletcharge_list : BasePage_EditList_Pager_NoFresh_Model1
    {
        private string memberID;
        private WalletCharge charge = new WalletCharge();

        protected decimal TotalCharges
        {
            get { return Convert.ToDecimal(this.ViewState["TotalCharges"]); }
            set { this.ViewState["TotalCharges"] = value; }
        }

        /// <summary>
        /// Like TotalCharges, this is set only on the first load and read back from ViewState, and
        /// it gives 0 until then.
        /// </summary>
        protected decimal TotalDonates
        {
            get { return Convert.ToDecimal(this.ViewState["TotalDonates"]); }
            set { this.ViewState["TotalDonates"] = value; }
        }

        #region webform method

        #region Page_Load

        private void Page_Load(object sender, EventArgs e)
        {
            #region ajax

            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool ifSuccessful = false;
                string result = null;

                string json = string.Empty;
                switch (act)
                {
                    case "PageTo":
                        json = PageTo();
                        Response.Write(json);
                        Response.End();
                        return;
                    default:
                        break;
                }

                result = "未知的参数值：act=" + act;
                if (ifSuccessful)
                {
                    this.ResponseOk();
                    return;
                }

                this.ResponseError(result);
                return;
            }

            #endregion

            #region normal

            memberID = MemberID;
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }
            
            if (!this.Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                SqlCondition = "MemberID='" + memberID + "'";
                // Only the presence of issearch matters, not its value: any value, even an empty
                // one, switches from the default window to the query dates.
                if (Request.QueryString["issearch"] == null)
                {
                    // The default window starts at midnight six months before today, because Today
                    // has no time part, and it has no upper bound.
                    DateTime beginDate = DateTime.Today.AddMonths(-6);
                    string strBeginDate = beginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Charge_Date>='" + strBeginDate + "'";
                    IfSearch = true;
                    ltStatDateRange.Text = strBeginDate + " ~ 当前";
                }
                else
                {
                    string beginDate = this.Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Charge_Date>='" + beginDate + "'";
                        IfSearch = true;
                    }

                    string endDate = this.Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {

                        // Adding one day and using < keeps the whole end day: an end date of the
                        // 5th filters Charge_Date before the 6th.
                        DateTime endParsedDate = DateTime.Parse(endDate);
                        string endStrDate = endParsedDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Charge_Date<'" + endStrDate + "'";
                        IfSearch = true;
                    }

                    // The raw query values are HTML-encoded before they go into the literal. A
                    // missing end date shows as current, while a missing begin date leaves the
                    // start blank.
                    ltStatDateRange.Text = Server.HtmlEncode(beginDate) + " ~ " + (string.IsNullOrEmpty(endDate) ? "当前" : Server.HtmlEncode(endDate));
                }

                RdCnt = charge.GetDataListCnt(SqlCondition);
                PageCnt = GetPageCount(RdCnt, PageSize);
                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();

                decimal totalCharges;
                decimal totalDonates;
                // Both totals use the same filter as the list, so they match the chosen range
                // rather than the member's whole history.
                charge.GetTotalCharges(SqlCondition,out totalCharges,out totalDonates);
                TotalCharges = totalCharges;
                TotalDonates = totalDonates;
            }

            #endregion
        }

        #endregion

        #region 数据绑定

        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // Casting RID on SQL2000 makes the descending order numeric.
                string sortField = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable dt = charge.GetDataList(currPage, PageSize, SqlCondition, sortField);
                BindDataAndPager(currPage, dt);
                // result holds the rendered repeater HTML, or the exception message together with
                // false.
                result = new Control().RenderControl(rpMain);

                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }

        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return rpMain; }
        }

        #endregion

        #endregion
    }
}
