/*
 * Lists gift-exchange detail rows for the current shop with paging, keyword and date filters, and
 * cancellation of a single bill. The first load builds SqlCondition from the query string, and the
 * search button only redirects with new query values, so every search is a fresh first load. Later
 * Act calls page through rows with that SqlCondition, or cancel one bill and optionally notify its
 * member. Results of Act calls go back through the result field.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Business.Sale;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.FX.Core;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.sale
{
	public partial class gift_exchange_editlist : BasePage_EditList_Pager_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        protected System.Web.UI.WebControls.DropDownList ddlCXReason;
        protected System.Web.UI.WebControls.CheckBox ckbNotify;

        /// <summary>
        /// One business object serves the count, the page queries, the cancellation and the notice
        /// lookups.
        /// </summary>
        GiftExchange giftExchange = new GiftExchange();
        protected void Page_Load(object sender, EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                // Every query is limited to this shop, and the other filters are appended with
                // AND.
                SqlCondition = "Shop_Code='" + ShopCode + "'";
                // Without issearch the page opens on roughly the last month, starting from one
                // month before today.
                if (Request.QueryString["issearch"] == null)
                {
                    txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword filter is added only when both the keyword and the field are
                    // given.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";
                        txtKeyWords.Text = keywords;
                        string searchF = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Field codes 1 to 6 map to fixed column names, so only those columns
                            // can appear in the condition.
                            if (searchField == "1") searchF = "Item_Code";
                            else if (searchField == "2") searchF = "Item_Name";
                            else if (searchField == "3") searchF = "[Name]";
                            else if (searchField == "4") searchF = "CardNo";
                            else if (searchField == "5") searchF = "Operator_Name";
                            else if (searchField == "6") searchF = "BizNo";
                            else throw new Exception("未知的searchField:" + searchF);
                        }
                        SqlCondition += " " + searchF;
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            // Search type 1 matches the keyword anywhere in the column, type 2
                            // needs an exact match, and a missing type falls back to matching
                            // anywhere.
                            if (searchType == "1") SqlCondition += " LIKE '%" + keywords + "%'";
                            else if (searchType == "2") SqlCondition += " ='" + keywords + "'";
                        }
                        else SqlCondition += " LIKE '%" + keywords + "%'";
                        try
                        {
                            ddlSearchField.ClearSelection();
                            // If the value is not in the list, FindByValue returns null and the
                            // empty catch leaves the selection cleared.
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }
                        IfSearch = true;
                    }

                    string beginDate = Request.QueryString["begindate"];
                    // Dates are added only when they pass the date check.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime d = DateTime.Parse(endDate);
                        // The end date is made exclusive by moving it one day on, so a bill made
                        // at any time on the chosen end day still matches.
                        string nextDateStr = d.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date<'" + nextDateStr + "'";
                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }

                    string dateRule = RequestHelper.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                }
                // The row count is taken once on first load, with the same condition the paging
                // calls use.
                RdCnt = giftExchange.GetExchangeDetailDataListCnt(SqlCondition);
            }
		}

		private bool LoadMainData(int currPage)
		{
			try
			{
				// On the SQL2000 configuration, RID is cast to int before sorting.
				string sortExpression = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                DataTable dt = giftExchange.GetExchangeDetailDataList(currPage, base.PageSize, SqlCondition, sortExpression);
                base.BindDataAndPager(currPage, dt);
				return true;
			}
			catch (Exception e)
			{
				// Errors go to result, and the false return stops the caller from rendering the
				// repeater.
				result = "绑定数据时发生异常：" + e.Message;
				return false;
			}
		}

        /// <summary>
        /// actName "PageTo" re-renders the repeater for pageIndex. Any other action expects
        /// customArg shaped "ids$reason", and only "CX" does further work.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
		{
			if (actName == "PageTo")
			{
				if (!LoadMainData(Int32.Parse(pageIndex)))
					return;
				PRINENOR.Utils.Control ctrl = new PRINENOR.Utils.Control();
                // Only the repeater's markup is returned, not the whole page.
                result = ctrl.RenderControl(myRepeater);
			}
			else
			{
                // Split on '$' puts the ids at index 0 and the reason at index 1, so a customArg
                // without '$' throws here.
                string reason = customArg.Split(new char[] { '$' })[1];
				string ids = customArg.Split(new char[] { '$' })[0];
				if (ids.Length == 0)
				{
					Response.Write("ERROR|参数[ids]的长度为0!");
					Response.End();
				}
				string[] arrId = ids.Split(new char[] { ',' });
				string actResult = string.Empty;
				     
                if (actName == "CX")
                {              
                    // Cancellation takes one bill at a time, so ids must be a single number.
                    if (arrId.Length > 1)
                    {
                        result = CreateServerActResult("每次只能选中一项进行处理！", false);
                        return;
                    }         

                    try
					{
						string cancelReason = "撤单原因：" + reason;

						string bizNo;
						string note;
						// CXBill returns the cancelled bill's number in bizNo, which is used for
						// the notice and the reply.
						if (!giftExchange.CXBill(Int32.Parse(ids), EmployeeID, EmployeeName, ShopCode, cancelReason, SystemConfig, out bizNo, out note))
						{
							result = CreateServerActResult("撤单失败：" + note, false);
							return;
						}
						// The notice is sent only after the cancellation succeeded and only when
						// the checkbox is ticked.
						Notify(ckbNotify.Checked, bizNo, this.LocalUserInfo);
						result = CreateServerActResult("撤单成功！", true, bizNo);
					}
					catch (Exception e1)
					{
						result = CreateServerActResult("撤单失败：" + e1.Message, false);
						return;
					}
                }
			}
		}     

        public void btnSearch_Click(object sender, EventArgs e)
		{
			// Text equal to the tooltip counts as no keyword.
			string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
			string searchField = ddlSearchField.SelectedValue;
			// Searches started here always use type 1, matching anywhere.
			string searchType = "1";
			string dateRule = ddlDateRule.SelectedValue;
			string beginDate = txtBeginDate.Text.Trim();
			string endDate = txtEndDate.Text.Trim();
            string condition = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&seachtype=" + searchType
            + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";
			if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
			{
				condition += "&pagesize=" + Request.QueryString["pagesize"];
			}
			// The redirect reloads the page with issearch=1, so Page_Load rebuilds the condition
			// from these values. A pagesize in the current query is kept.
			Response.Redirect(Request.CurrentExecutionFilePath + "?" + condition, true);
		}     

		protected override Repeater RpMainData
		{
			get
			{
				// Hands the base paging class the repeater it binds and renders.
				return this.myRepeater;
			}
		}
	}
}
