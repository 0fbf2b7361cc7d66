/*
 * Lists one member's wallet records by charge date, with paging and two totals: charged and
 * donated. On the first GET, Page_Load builds SqlCondition. A plain visit without issearch shows
 * the last six months. A button search uses only the begin and end dates given and restores the
 * date-rule dropdown. The row count goes to RdCnt, and both sums from GetTotalCharges go to
 * ViewState through TotalCharges and TotalDonates. btnSearch_Click redirects with issearch=1, and
 * Act with "PageTo" loads one page with the stored condition and order.
 */
using System;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Charge;

namespace PRINENOR.Modules.Membershop.member.memberinfo
{
    /// <summary>
    /// 钱包流水查看
    /// </summary>
    public partial class member_walletcharge_list : BasePage_EditList_Pager_NoFresh
    {
        private PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge charge = new PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge();
        private string memberID;
        /// <summary>
        /// 页面加载
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            this.memberID = context.GetStringFromQueryString("memberid");

            // Response.End stops the request, so no query runs without a member ID.
            if (string.IsNullOrEmpty(this.memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                //根据请求进行数据加载和页面展示
                IfSearch = false;
                // Doubling single quotes keeps the ID inside the SQL literal, so a'b becomes
                // 'a''b'.
                SqlCondition = "MemberID='" + memberID.Replace("'", "''") + "'";
                OrderBy = "RID DESC";//指定数据排序

                // With no issearch in the URL, a default window starting six months back is
                // applied to Charge_Date and shown in the begin-date box.
                if (Request.QueryString["issearch"] == null)
                {
                    txtBeginDate.Text = DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Charge_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    //开始时间搜索条件
                    string beginDate = Request.QueryString["begindate"];
                    // After a button search with empty or invalid dates, no date condition is
                    // added, so every record of the member is listed.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Charge_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }

                    //结束时间搜索条件
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // One day is added and a strict less-than is used, so the whole end day is
                        // included; any time part in the input is dropped.
                        DateTime dt = DateTime.Parse(endDate);
                        string tempEndDate = dt.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Charge_Date<'" + tempEndDate + "'";

                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }

                    //日期限制条件
                    string daterule = context.GetStringFromQueryString("daterule");
                    // The date rule only restores the dropdown selection; an unknown value makes
                    // FindByValue return null, and the exception is swallowed.
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                    }
                }

                //记录总数
                RdCnt = charge.GetDataListCnt(SqlCondition);

                decimal totalCharges = 0.00M;
                decimal totalDonates = 0.00M;
                // Both sums use the same condition as the list with no page arguments, so they
                // cover every filtered row, not only the page shown.
                charge.GetTotalCharges(SqlCondition, out totalCharges, out totalDonates);
                TotalCharges = totalCharges;
                TotalDonates = totalDonates;
            }
        }

        /// <summary>
        /// 总共消费多少元
        /// </summary>
        protected decimal TotalCharges
        {
            // ViewState keeps the value across postbacks; before it is set,
            // Convert.ToDecimal(null) gives 0.
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }

        /// <summary>
        /// 总共赠送的金额
        /// </summary>
        protected decimal TotalDonates
        {
            get { return Convert.ToDecimal(ViewState["TotalDonates"]); }
            set { ViewState["TotalDonates"] = value; }
        }

        /// <summary>
        /// 加载表格数据
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = OrderBy;
                //分页提升性能
                if (orderBy == "RID ASC")
                {
                    orderBy = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000) ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (orderBy == "RID DESC")
                {
                    orderBy = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000) ? "cast(RID as int) DESC" : "RID DESC";
                }

                DataTable dtMain = charge.GetDataList(currPage, PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, dtMain);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")//分页
            {
                // int.Parse throws on a non-numeric page index; on a load failure, result keeps
                // the error text instead of the rendered repeater.
                if (!LoadMainData(int.Parse(pageIndex)/*当前页的pageIndex*/)) { return; }
                result = new Control().RenderControl(this.rpMain);
                return;
            }

            ///单条数据删除
            string cmd = customArg.Split('$')[1];
            // customArg has the form "ids$command"; the line above throws when it holds no '$'.
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                this.Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] idArray = ids.Split(',');
            string idInSql = string.Empty;//用于in条件的ID

            switch (cmd)
            {
                default: return;
            }
        }

        /// <summary>
        /// 高级搜索，使用搜索功能后，页面会刷新并进行搜索
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            // issearch=1 tells Page_Load to skip the six-month default and use these values;
            // pagesize is appended only when the current URL has one.
            string url = "memberid=" + this.memberID + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";//issearch为了区分是默认搜索还是点按钮搜索
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }
        /// <summary>
        /// 要显示数据的Repeater
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return this.rpMain; }
        }
    }//cls_end
}
