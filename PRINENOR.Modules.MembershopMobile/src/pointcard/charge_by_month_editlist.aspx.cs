/*
 * Lists the current shop's FixedConsume point-card charges with paging, search filters and a total
 * amount. The first GET builds an SQL condition from the shop, the card type, and either today's
 * date or the keywords and date range in the query string. It then counts rows and pages, sums the
 * charges, and keeps the condition and counts in hidden fields. A later act=PageTo request writes
 * the base class's PageTo result and ends the response, and LoadMainData returns one page rendered
 * as HTML.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.PointCard;

namespace PRINENOR.Modules.MembershopMobile.pointcard
{
    public partial class charge_by_month_editlist : PRINENOR.Modules.MembershopMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {

        #region 变量定义

        /// <summary>
        /// Used for the row count, the total and each page query.
        /// </summary>
        PointCardCharge charge = new PointCardCharge();

        /// <summary>
        /// 充次总金额
        /// </summary>
        protected decimal TotalCharges
        {
            // Convert.ToDecimal(null) returns 0, so reading the total before it is set gives 0;
            // ViewState keeps it across postbacks.
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }

        #endregion

        #region 页面原始载入

        private void Page_Load(object sender, System.EventArgs e)
        {

            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                bool operateSuccess = false;
                string errorInfo = null;
                string result = string.Empty;
                // The value is compared as is; only "PageTo" is handled, and anything else goes to
                // ResponseError.
                switch (act)
                {
                    case "PageTo":
                        {
                            result = this.PageTo();
                            Response.Write(result);
                            Response.End();

                            return;
                        }
                    default:
                        {
                            errorInfo = "未知的参数值：act=" + act;
                            break;
                        }
                }

                if (operateSuccess)
                {
                    base.ResponseOk();
                }
                else
                {
                    base.ResponseError(errorInfo);
                }
                return;
            }

            if (!this.Page.IsPostBack)
            {
                LoadPointCards();

                //保存当前的页面地址，作为前一页地址
                this.SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = false;//是否执行了搜索逻辑
                // Base condition limiting results to this shop and the FixedConsume type; every
                // later filter is appended with AND.
                this.SqlCondition = "Shop_Code='"+ShopCode+"' AND PointCard_Type='"+((int)PRINENOR.Modules.Membershop.Core.Enums.PointCard.PointCardType.FixedConsume).ToString("d")+"'"; //sql条件

                // Without issearch the list defaults to charges dated today or later, labelled as
                // today.
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime now = DateTime.Today;
                    string nowStr = now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Charge_Date>='" + nowStr + "'";
                    this.IfSearch = true;
                    this.ltStatDateRange.Text = "今天";
                }
                else
                {
                    //从URL取数据
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string keywords_type = "1";
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(keywords_type))
                    {
                        this.SqlCondition += " AND ([Name] LIKE '%" + keywords + "%' OR MobileNo LIKE '%" + keywords + "%' OR BizNo LIKE '%" + keywords + "%')";
                        txtKeywords.Text = keywords;
                        txtKeywords2.Text = keywords;
                        this.IfSearch = true;
                    }

                    string strBeginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(strBeginDate) && DataValidator.IsDateTime(strBeginDate))
                    {
                        // The begin date is inclusive.
                        this.SqlCondition += " AND Charge_Date>='" + strBeginDate + "'";
                        this.IfSearch = true;
                        this.ltStatDateRange.Text = DateTime.Parse(strBeginDate).ToString("yyyy.MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                        txtBeginDate.Text = strBeginDate;
                    }

                    string strEndDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strEndDate) && DataValidator.IsDateTime(strEndDate))
                    {
                        DateTime dtEndDate = DateTime.Parse(strEndDate);
                        // One day is added and a strict "<" is used, so the whole end day is
                        // included; for example, an end date of the 5th becomes Charge_Date < the
                        // 6th.
                        DateTime dt = dtEndDate.AddDays(1);
                        string EndDateStr = dt.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Charge_Date<'" + EndDateStr + "'";
                        this.IfSearch = true;
                        // Appended to the begin-date label; with only an end date, the label is
                        // just " ~ MM.dd".
                        this.ltStatDateRange.Text += " ~ " + DateTime.Parse(strEndDate).ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                        txtEndDate.Text = strEndDate;
                    }

                    // When begin and end are the same day, the range label becomes "today" or a
                    // single MM.dd.
                    if (!string.IsNullOrEmpty(strBeginDate) && strBeginDate.Equals(strEndDate) && DataValidator.IsDateTime(strBeginDate))
                    {
                        if (strBeginDate.Equals(DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)))
                        {
                            this.ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            this.ltStatDateRange.Text = DateTime.Parse(strBeginDate).ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                }

                // The count and page count use the same condition as the page query, so the pager
                // matches the data.
                this.RdCnt = charge.GetDataListCnt(this.SqlCondition);
                this.PageCnt = base.GetPageCount(this.RdCnt, this.PageSize);

                // The hidden fields keep the condition and counts for later requests from the
                // page.
                this.hfSQLCondition.Value = SqlCondition;
                this.hfRdCnt.Value = RdCnt.ToString();
                this.hfPageCnt.Value = PageCnt.ToString();
                this.hfPageSize.Value = this.PageSize.ToString();

                decimal totalCharges = 0.0M;
                // The total covers every row matching the condition, not just the current page.
                charge.GetTotalCharges(SqlCondition,out totalCharges);
                TotalCharges = totalCharges;
            }
        }

        #endregion

        #region 绑定相关数据

        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // On SQL Server 2000, RID is cast to int so the descending order is numeric.
                string order = DBConfig.DBVersion == DBVersion.SQL2000//兼容SQL2000
            ? "cast(RID as int) DESC"
            : "RID DESC";

                DataTable thisPageData = charge.GetDataList(currPage, this.PageSize, SqlCondition, order);

                this.BindDataAndPager(currPage, thisPageData);

                // The repeater is bound first and then rendered to an HTML string, which is
                // returned as result; exceptions return their message and false.
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                
                return true;
            }
            catch (Exception exp)
            {
                result = exp.Message;
                return false;
            }
        }

        /// <summary>
        /// Gives the base class the repeater it binds pages into.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return this.myRepeater; }
        }

        public void LoadPointCards()
        {
            this.ddlPointCards.Items.Clear();

            string temp = " AND PointCard_Type='" + ((int)PRINENOR.Modules.Membershop.Core.Enums.PointCard.PointCardType.FixedConsume).ToString("d") + "'";
            var dt = new PointCard().GetDataList("Status='" + ((int)BizComponents.CommonEntities.Enums.DictDataStatus.Enabled).ToString("d") + "'" + temp, "PointCard_Type,PointCard_ID ASC");
            this.ddlPointCards.DataSource = dt;
            this.ddlPointCards.DataTextField = "PointCard_Name";
            this.ddlPointCards.DataValueField = "PointCard_ID";
            this.ddlPointCards.DataBind();
            // The placeholder with an empty value is inserted after DataBind, so binding does not
            // remove it.
            this.ddlPointCards.Items.Insert(0, new ListItem("==计次卡==", ""));
        }

        #endregion
    }
}
