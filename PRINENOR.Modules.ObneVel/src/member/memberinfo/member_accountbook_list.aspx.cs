/*
 * Shows one member's account-book records a page at a time, filtered by operate date. Page_Load
 * reads memberid on every request, and on the first GET it builds SqlCondition and stores the
 * record count in RdCnt. Paging later arrives through Act as "PageTo", which calls LoadMainData
 * and returns the rendered repeater HTML in result. The search button does not filter on its own
 * postback; it redirects here with the form values in the query string, so the next first load
 * rebuilds the condition from them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.member.memberinfo
{
    public partial class member_accountbook_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Business object used for both the record count and each page query.
        /// </summary>
        private Core.Business.Member member = new Core.Business.Member();
        private string memberID;

        #region AspNet生成之代码
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        #endregion 

        private void Page_Load(object sender, System.EventArgs e)
        {
            memberID = context.GetStringFromQueryString("memberid");
            // A missing memberid ends the response with the error text, so no query is built.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }
            // The filter is built only on the first GET; later paging calls reuse the SqlCondition
            // set here.
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                // Single quotes are doubled because the ID goes straight into SQL text; for
                // example ab'c becomes ab''c.
                SqlCondition = "MemberID='" + memberID.Replace("'", "''") + "'";

                // Without issearch the list opens on the last month, so the 15th of one month
                // gives a start on the 15th of the month before.
                if (Request.QueryString["issearch"] == null)//首次进入则加入起始查询时间限制
                {
                    // The invariant culture keeps the text in yyyy-MM-dd form whatever the server
                    // culture is, which the SQL literal depends on.
                    txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd",
                        System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else//非首次进入
                {
                    //开始日期
                    string beginDate = Request.QueryString["begindate"];
                    // A begin date that is missing or not a valid date adds no lower bound and
                    // clears the text box.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }
                    else
                        txtBeginDate.Text = "";

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end date is inclusive: the filter is "less than the next day", so an
                        // end on the 5th keeps every time on the 5th.
                        DateTime endDay = DateTime.Parse(endDate);
                        string queryEndDate = endDay.AddDays(1).ToString("yyyy-MM-dd",
                            System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date<'" + queryEndDate + "'";
                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }
                    else
                        txtEndDate.Text = "";
                    // daterule only restores the dropdown selection and never changes
                    // SqlCondition.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        // An unknown value makes FindByValue return null, and the empty catch
                        // leaves nothing selected.
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                }

                // The count uses the same condition as the page queries, so the pager matches the
                // filtered rows.
                RdCnt = member.GetAccountBookDataListCnt(SqlCondition, memberID);
            }
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL 2000 the RID is cast to int, so the order is numeric and "10" sorts after
                // "9" instead of before "2".
                string sqlOrderBy = FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                DataTable dt = member.GetAccountBookDataList(currPage, PageSize, memberID, SqlCondition, sqlOrderBy);
                BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception exp)
            {
                // On failure the error text is left in result and false tells Act not to render
                // the repeater.
                result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }
        /// <summary>
        /// 行内操作
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                // A pageIndex that is not a number makes Int32.Parse throw out of Act.
                if (!LoadMainData(Int32.Parse(pageIndex)))
                    return;
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
            }
            else
            {
                // Other actions expect customArg as "ids$..."; without a '$' the [1] index throws,
                // and an empty ids part writes an ERROR line and ends the response.
                string[] argParts = customArg.Split('$');
                string strFile = argParts[1];
                string strIDs = argParts[0];

                if (strIDs.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
            }
        }
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            //发放日期规则
            string dateRule = ddlDateRule.SelectedValue;
            //有效期起始日
            string beginDate = txtBeginDate.Text.Trim();
            //有效期截至日
            string endDate = txtEndDate.Text.Trim();
            // issearch=1 sends the next Page_Load down the search branch, and a blank date there
            // adds no bound.
            string url = "memberid=" + memberID + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";

            // pagesize is carried along so the page size stays the same after the redirect.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
                url += "&pagesize=" + Request.QueryString["pagesize"];
            // Passing true ends the current response once the redirect is issued.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
            return;
        }

        /// <summary>
        /// Gives the base pager the repeater it binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }
    }
}
