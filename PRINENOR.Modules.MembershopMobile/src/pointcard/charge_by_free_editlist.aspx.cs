/*
 * Lists free-consume point-card charges for the current shop, one page at a time, filtered by
 * card, keyword and date. On first load Page_Load builds a SQL condition, counts matching rows,
 * sums their charges into TotalCharges and stores the condition and paging figures in hidden
 * fields. A later request with act=PageTo goes through PageTo, which is expected to reach
 * LoadMainData. LoadMainData fetches one page through the shared charge object and returns the
 * repeater rendered as HTML, which Page_Load writes out before ending the response.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web.UI.WebControls;
using PRINENOR.Controls;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.PointCard;
using PRINENOR.Modules.Membershop.Core.Enums.PointCard;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Models.PointCard;
using PRINENOR.BizComponents.SystemBasic.DataInterface;

namespace PRINENOR.Modules.MembershopMobile.pointcard
{
    public partial class charge_by_free_editlist : BasePage_EditList_Pager_NoFresh_Model1
    {
        /// <summary>
        /// Shared by Page_Load, for the row count and total, and by LoadMainData, for the page
        /// rows, so both query the same condition text.
        /// </summary>
        PointCardCharge charge = new PointCardCharge();

        protected decimal TotalCharges
        {
            get
            {
                // Kept in ViewState so the total set on first load survives postbacks;
                // Convert.ToDecimal turns a missing (null) entry into 0.
                return Convert.ToDecimal(ViewState["TotalCharges"]);
            }
            set
            {
                ViewState["TotalCharges"] = value;
            }
        }

        #region 页面加载===================================
        private void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act marks a callback request rather than a normal page view.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool result = false;
                string errorInfo = null;
                string returnHtml = string.Empty;

                switch (act)
                {
                    case "PageTo":
                        returnHtml = PageTo();
                        Response.Write(returnHtml);
                        // Response.End stops the request here, so the paging HTML is the whole
                        // response and nothing below runs.
                        Response.End();
                        return;
                    default:
                        break;
                }
                // Any other act value reaches this point with result still false, so the caller
                // always gets ResponseError with this message.
                errorInfo = "未知的参数值：act=" + act;

                if (result)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(errorInfo);
                }
            }

            // The condition and totals are built only on the first GET; postbacks rely on the
            // values already kept in ViewState and the hidden fields.
            if (!this.Page.IsPostBack)
            {

                LoadPointCards();

                //初始化保存页码
                SaveCurrentPageIndex(this.hfCurrPage);
                this.IfSearch = false;
                // Base filter: the current shop and only cards of the free-consume type, written
                // as the enum's integer value.
                this.SqlCondition = "Shop_Code='" + ShopCode + "' AND PointCard_Type='" + ((int)PointCardType.FreeConsume).ToString("d") + "'";

                // Without issearch the page opens on today's charges: Charge_Date from midnight
                // today onward, labelled as today.
                if (Request.QueryString["issearch"] == null)
                {
                    //默认加载今天的充值数据
                    DateTime dt7Days = DateTime.Today;
                    string beginDate = dt7Days.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Charge_Date>='" + beginDate + "'";
                    this.IfSearch = true;
                    this.ltStatDateRange.Text = "今天";


                }
                else
                {
                    #region 处理搜索===================================

                    // A value of -1 is treated as no card chosen, so no card filter is added.
                    int pointcardID = context.GetIntFromQueryString("pointcardid");
                    if (pointcardID != -1)
                    {
                        this.SqlCondition += " AND PointCard_ID='" + pointcardID.ToString() + "'";
                        this.IfSearch = true;
                        try
                        {
                            this.ddlPointCards.ClearSelection();
                            // FindByValue returns null for an id that is not in the list, and the
                            // resulting exception is swallowed, so the drop-down is left with no
                            // selection while the card filter still applies.
                            this.ddlPointCards.Items.FindByValue(pointcardID.ToString()).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                    //姓名、手机号 or 会员卡号
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string colidx = "1";
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(colidx))
                    {
                        // One keyword is matched as a substring against name, mobile number and
                        // BizNo, and a match in any of them is enough.
                        SqlCondition += " AND ([Name] LIKE '%" + keywords + "%' OR MobileNo LIKE '%" + keywords + "%' OR BizNo LIKE '%" + keywords + "%')";

                        this.txtKeywords.Text = keywords;
                        this.txtKeywords2.Text = keywords;
                        this.IfSearch = true;
                    }

                    string beginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        // The start value is inserted as given once IsDateTime accepts it, and the
                        // bound is inclusive.
                        SqlCondition += " AND Charge_Date>='" + beginDate + "'";
                        this.IfSearch = true;

                        ltStatDateRange.Text = DateTime.Parse(beginDate).ToString("yyyy.MM.dd", CultureInfo.InvariantCulture);

                        this.txtBeginDate.Text = beginDate;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime dtEndDate = DateTime.Parse(endDate);
                        // Using less-than the next day covers the whole end day: an end date of
                        // the 5th gives Charge_Date before midnight on the 6th, so charges late on
                        // the 5th are kept.
                        DateTime dayAfterEnd = dtEndDate.AddDays(1);
                        string strEndDate = dayAfterEnd.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        //从全天的时间区域转换为超过时间开始时间的0秒的区间
                        this.SqlCondition += " AND Charge_Date<'" + strEndDate + "'";
                        this.IfSearch = true;

                        // Appends to the label set by the start-date branch, giving text such as
                        // "yyyy.MM.dd ~ MM.dd".
                        ltStatDateRange.Text += " ~ " + (DateTime.Parse(endDate).ToString("MM.dd", CultureInfo.InvariantCulture)); ;

                        this.txtEndDate.Text = endDate;
                    }
                    // When start and end are the same day the label shows one day; the comparison
                    // is on the raw text, so only a yyyy-MM-dd start equal to today's string is
                    // shown as today.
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

                    #endregion

                }

                // The row and page counts are taken once, from the finished condition, using the
                // page size from the base page.
                this.RdCnt = charge.GetDataListCnt(this.SqlCondition);
                this.PageCnt = GetPageCount(RdCnt, PageSize);

                // The hidden fields carry the condition and paging figures to the client so later
                // PageTo callbacks can request other pages.
                this.hfSQLCondition.Value = SqlCondition;
                this.hfRdCnt.Value = RdCnt.ToString();
                this.hfPageCnt.Value = PageCnt.ToString();
                this.hfPageSize.Value = PageSize.ToString();

                decimal totalCharges = 0.0M;
                // The total covers every matching charge, not only the page shown.
                charge.GetTotalCharges(this.SqlCondition, out totalCharges);

                TotalCharges = totalCharges;

            }
        }
        #endregion

        #region 加载会员资金流水列表===================================
        protected override bool LoadMainData(int currPage, int pageSize,
           string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // On SQL2000, RID is cast to int before sorting so the newest-first order is
                // numeric there.
                string orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                // The query uses the page's own SqlCondition and PageSize values.
                DataTable rds = charge.GetDataList(currPage, PageSize, SqlCondition, orderBy);

                this.BindDataAndPager(currPage, rds);

                // BindDataAndPager has already filled the repeater, so its markup is rendered to a
                // string for the callback response.
                result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                return true;
            }
            catch (Exception ex)
            {
                // On failure the exception message becomes the result and false is returned for
                // the caller to report.
                result = ex.Message;
                return false;
            }
        }
        #endregion

        #region 加载计次卡列表=====================================
        public void LoadPointCards()
        {
            this.ddlPointCards.Items.Clear();
            // Limits the drop-down to the free-consume card type, the same type the charge filter
            // uses.
            string itemSql = " AND PointCard_Type='" + ((int)PointCardType.FreeConsume).ToString("d") + "'";

            // Only enabled cards are listed, ordered by type and then by id.
            DataTable dt = new PRINENOR.Modules.Membershop.Core.Business.PointCard.PointCard().GetDataList("Status='" + ((int)DictDataStatus.Enabled).ToString("d") + "'" + itemSql, "PointCard_Type,PointCard_ID ASC");
            this.ddlPointCards.DataSource = dt;
            this.ddlPointCards.DataTextField = "PointCard_Name";
            this.ddlPointCards.DataValueField = "PointCard_ID";
            this.ddlPointCards.DataBind();

            // The placeholder is inserted after binding so it stays first; its empty value stands
            // for no card.
            this.ddlPointCards.Items.Insert(0, new ListItem("==计次卡==", ""));
        }
        #endregion

        /// <summary>
        /// 只对主数据进行页面排序的主体页面主数据重复器
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return this.myRepeater; }
        }



    }
}
