/*
 * Lists one member's wallet charge records in ascending RID order, together with the total charged
 * and donated amounts for the same filter. On the first request, Page_Load builds SqlCondition
 * from the member id and either a default one-month window or the dates in the query string. It
 * then stores the row count in RdCnt and the two totals in ViewState. Act with "PageTo" loads and
 * renders one page using that condition. btnSearch_Click redirects with the entered dates and
 * issearch=1, so the filter is always rebuilt from the URL on the next first load.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business.Charge;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using System.Globalization;


namespace PRINENOR.Modules.ObneVel.member.memberinfo
{
    /// <summary>
    /// 会员新增充值记录
    /// </summary>
    public class member_walletcharge_list : BasePage_EditList_Pager_NoFresh
    {
        private string memberID;
        protected HtmlHead Head1;
        protected HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater myRepeater;
        protected HiddenField hfCurrPage;

        /// <summary>
        /// 总充值金额
        /// </summary>
        protected decimal TotalCharges
        {
            // Convert.ToDecimal returns 0 for a missing (null) ViewState entry, so the total reads
            // as zero until Page_Load sets it.
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }

        /// <summary>
        /// 总赠送金额
        /// </summary>
        protected decimal TotalDonates
        {
            get { return Convert.ToDecimal(ViewState["TotalDonates"]); }
            set { ViewState["TotalDonates"] = value; }
        }

        private WalletCharge charge = new WalletCharge();

        #region Properties
        #endregion

        #region Event Handler
        private void Page_Load(object sender, EventArgs e)
        {
            // memberid is required on every request; btnSearch_Click needs it to build the
            // redirect, and an empty value ends the response with an error text.
            memberID = context.GetStringFromQueryString("memberid");
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！"); Response.End();
            }

            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // Single quotes are doubled so the member id stays inside the quoted SQL literal.
                SqlCondition = "MemberID='" + memberID.Replace("'", "''") + "'";

                #region Search
                // issearch is absent only before any search. In that case the begin date defaults
                // to one month ago and no end date is set. Because a search always adds
                // issearch=1, leaving both boxes blank afterwards applies no date limit at all.
                if (Request.QueryString["issearch"] == null)
                {
                    txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // The default begin date has no time part, so the lower bound is midnight of
                    // that day.
                    SqlCondition += " AND Charge_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate))
                    {
                        if (DataValidator.IsDateTime(begindate))
                        {
                            // The begin date is re-formatted with the invariant culture, so the
                            // SQL text is always "yyyy-MM-dd HH:mm:ss"; an invalid value is
                            // skipped.
                            string beginTime = DateTime.Parse(begindate).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                            SqlCondition += " AND Charge_Date>='" + beginTime + "'";
                            txtBeginDate.Text = begindate;
                            IfSearch = true;
                        }
                    }

                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate))
                    {
                        if (DataValidator.IsDateTime(enddate))
                        {
                            DateTime myDate = DateTime.Parse(enddate);
                            // The upper bound is exclusive and moved forward one day, so an end
                            // date of day D includes records up to 23:59 on D.
                            string endDay = myDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                            SqlCondition += " AND Charge_Date<'" + endDay + "'";
                            txtEndDate.Text = enddate;
                            IfSearch = true;
                        }
                    }

                    // daterule only restores the dropdown selection; it is not added to
                    // SqlCondition.
                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value, and the resulting
                            // exception is swallowed, leaving no item selected because
                            // ClearSelection already ran.
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                }
                #endregion

                RdCnt = charge.GetDataListCnt(SqlCondition);

                decimal totalCharges = 0.0M;
                decimal totalDonates = 0.0M;
                // The totals cover every matching row, not just the current page. They are kept in
                // ViewState so later postbacks still show them without querying again.
                charge.GetTotalCharges(SqlCondition, out totalCharges, out totalDonates);

                this.TotalCharges = totalCharges;
                this.TotalDonates = totalDonates;
            }
        }


 
        #endregion

        #region Private Method
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL Server 2000 RID is cast to int before sorting; otherwise it is sorted as
                // stored, in both cases ascending.
                string strOrder = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000)
                                      ? "cast(RID as int) ASC"
                                      : "RID ASC";

                DataTable myDT = charge.GetDataList(currPage, this.PageSize, SqlCondition, strOrder);

                BindDataAndPager(currPage, myDT);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region Page Action
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                // pageIndex must parse as an integer; on a load failure result already holds the
                // error text.
                if (!LoadMainData(Int32.Parse(pageIndex)))
                    return;
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }
            // Any other action expects customArg in the form "ids$params"; without a '$' the index
            // [1] throws.
            string params_str = customArg.Split('$')[1];
            string listID = customArg.Split('$')[0];
            if (listID.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!"); Response.End();
            }

        }
        #endregion

        #region Page Event
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string daterule = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();

            // issearch=1 tells Page_Load to use the submitted dates instead of the one-month
            // default, even when they are blank.
            string param = "memberid=" + memberID + "&begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=1";

            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                param += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // A pagesize from the current URL is carried over, and endResponse true stops this
            // request.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + param, true);
        }
        #endregion

        #region 业务相关
        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }
        #endregion
    }
}
