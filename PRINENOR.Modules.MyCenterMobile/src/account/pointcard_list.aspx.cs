/*
 * Lists a member's point cards page by page and totals their charges. On a first GET it builds a
 * SQL filter from the member ID and the optional begin date, end date and available-only query
 * values. It then counts matching rows, copies the filter and paging figures into hidden fields
 * and keeps the charge total in ViewState. A request with act=PageTo writes the PageTo output and
 * ends, and any other act gets an error response. LoadMainData fetches one page under the filter
 * and returns the repeater's HTML, while the two Format helpers shape each row in the markup.
 */
using System;
using System.Data;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Enums.PointCard;
using PRINENOR.Modules.MyCenterMobile.WebBase;
using PRINENOR.Utils;
using System.Web.UI.WebControls;
using System.Globalization;

namespace PRINENOR.Modules.MyCenterMobile.account
{
    public partial class pointcard_list : BasePage_EditList_Pager_NoFresh_Model1
    {
        private string memberID;
        private MemberPointCard memberPointCard = new MemberPointCard();

        /// <summary>
        /// Kept in ViewState because it is computed only on the first load and must survive
        /// postbacks; before it is set the getter returns 0, since Convert.ToDecimal turns null
        /// into 0.
        /// </summary>
        protected decimal TotalCharges
        {
            get { return Convert.ToDecimal(this.ViewState["TotalCharges"]); }
            set { this.ViewState["TotalCharges"] = value; }
        }

        #region webform method

        #region Page_Load

        private void Page_Load(object sender, EventArgs e)
        {
            #region ajax

            // The act branch returns before the member check and filter building, so an ajax call
            // skips all of them.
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

            // MemberID comes from the base page; when it is empty the message is written and
            // Response.End stops the request, so nothing below runs.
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
                // Every later clause is appended with a leading AND, so this member clause must
                // come first.
                SqlCondition = "MemberID='" + memberID + "'";

                string beginDate = this.Request.QueryString["begindate"];
                if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                {
                    SqlCondition += " AND Got_Date>='" + beginDate + "'";
                    IfSearch = true;
                }

                string endDate = this.Request.QueryString["enddate"];
                if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                {

                    // The bound moves to the following day and uses <, so rows got at any time on
                    // the end day still match: an end date of the 5th gives Got_Date before the
                    // 6th.
                    DateTime endParsedDate = DateTime.Parse(endDate);
                    string endStrDate = endParsedDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Got_Date<'" + endStrDate + "'";
                    IfSearch = true;
                }

                string viewOnlyAvailable = this.Request.QueryString["view_only_available"];
                viewOnlyAvailable = SecurityHelper.FiltrateSqlInjectionCharacters(viewOnlyAvailable);
                if (!string.IsNullOrEmpty(viewOnlyAvailable) && viewOnlyAvailable == "1")
                {
                    // A card counts as available when it has uses left and the current minute lies
                    // in its validity window, with the begin date inclusive and the end date
                    // exclusive.
                    string currTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                    SqlCondition += " AND PointCard_RemainingCount>0 AND (PointCard_Begin_Date<='" + currTime + "' AND PointCard_End_Date >'" + currTime + "')";
                    IfSearch = true;
                }

                RdCnt = memberPointCard.GetDataListCnt(SqlCondition);
                PageCnt = GetPageCount(RdCnt, PageSize);
                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();

                decimal totalCharges = 0.00M;
                memberPointCard.GetTotalCharges(SqlCondition, out totalCharges);
                TotalCharges = totalCharges;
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
                // Under the SQL2000 setting RID is cast to int, so the descending order is numeric
                // and 10 comes ahead of 9.
                string sortField = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable dt = memberPointCard.GetDataList(currPage, PageSize, SqlCondition, sortField);
                BindDataAndPager(currPage, dt);
                // On success, result carries the repeater's rendered HTML; on any exception it
                // carries the message and false is returned instead of throwing.
                result = new Control().RenderControl(rpMain);

                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }

        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }

        #endregion

        #endregion

        #region 控件绑定需要

        /// <summary>
        /// Returns " disabled", with a leading space for appending inside markup, when no uses are
        /// left or the expiry is at or before now; a card with 3 uses left that expired an hour ago
        /// is still disabled.
        /// </summary>
        protected string FormatItemUI(DateTime expireDate, int pointCard_RemainingCount)
        {
            if (pointCard_RemainingCount <= 0 || expireDate <= System.DateTime.Now)
            {
                return " disabled";
            }

            return "";
        }

        /// <summary>
        /// The card type arrives as the enum's numeric text, so it is compared with FreeConsume
        /// formatted with "d"; free-consume cards show never-expires text instead of the date.
        /// </summary>
        protected string FormatExpireDate(string expireDate, string pointCardType)
        {
            if (pointCardType == PointCardType.FreeConsume.ToString("d"))
            {
                return "永不过期";
            }

            return expireDate;
        }

        #endregion
    }
}
