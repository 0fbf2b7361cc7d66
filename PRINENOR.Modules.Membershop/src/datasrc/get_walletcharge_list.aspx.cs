/*
 * Builds a paged list of wallet charge records for the current shop, read through WalletCharge.
 * Records can be filtered by a keyword on one chosen column and a Charge_Date range. Page_Load
 * turns the query string into base.SqlCondition, restores the controls and counts matches into
 * RdCnt. btnSearch_Click only redirects back here with the filter values. Act("PageTo") loads and
 * renders one page, newest RID first.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;

using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;

using System.Data;
using System.Globalization;

using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Models.Charge;

using static PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge;
using static PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter;
namespace PRINENOR.Modules.Membershop.datasrc
{
    public partial class get_walletcharge_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// The same WalletCharge instance serves the row count in Page_Load and the page query in
        /// LoadMainData, so both use one condition.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge charge = new PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge();

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e)
        {
            // Only a first request builds filters. Searches come back as redirects carrying
            // query-string values, never as postbacks.
            if (!Page.IsPostBack)
            {
                base.SaveCurrentPageIndex(this.hfCurrPage);
                base.IfSearch = false;

                // 初始化查询条件
                base.SqlCondition = "Shop_Code='" + base.ShopCode + "' AND Bill_Status='" + ((int)PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Normal).ToString("d")
                                            + "' AND Bill_Type='" + BillType.NormalBill.ToString("d") + "'";

                // Opening the page directly, without issearch, limits the list to charges dated
                // from the start of today onward, with the date written in invariant yyyy-MM-dd
                // form.
                if (Request.QueryString["issearch"] == null)
                {
                    this.txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    base.SqlCondition += " AND Charge_Date>='" + this.txtBeginDate.Text + "'";
                    base.IfSearch = true;
                }
                else
                {
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword filter needs both a keyword and a field code, and both are first
                    // passed through SecurityHelper.FiltrateSqlInjectionCharacters.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        base.SqlCondition += " AND";
                        this.txtKeyWords.Text = keywords;
                        string searchField_Name = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Codes 1 to 4 map to the same columns as in the charge list, but code
                            // 5 searches PayType_Name. Any unknown code throws out of Page_Load.
                            if (searchField == "1")
                                searchField_Name = "[Name]";
                            else if (searchField == "2")
                                searchField_Name = "CardNo";
                            else if (searchField == "3")
                                searchField_Name = "Operator_Name";
                            else if (searchField == "4")
                                searchField_Name = "BizNo";
                            else if (searchField == "5")
                                searchField_Name = "PayType_Name";
                            else
                                throw new Exception("未知的searchField:" + searchField);
                        }
                        base.SqlCondition += " " + searchField_Name;

                        // Doubled quotes keep the keyword inside one SQL literal, so a'b becomes
                        // a''b.
                        string keywordsLiteral = keywords.Replace("'", "''");
                        string seachtype = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // A searchtype of 1, or none, gives LIKE '%keyword%'. A searchtype of 2
                        // gives an exact match.
                        if (!string.IsNullOrEmpty(seachtype))
                        {
                            if (seachtype == "1")
                                base.SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                            else if (seachtype == "2")
                                base.SqlCondition += " ='" + keywordsLiteral + "'";
                        }
                        else
                        {
                            base.SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                        }


                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }
                        base.IfSearch = true;
                    }


                    // 起始日期
                    string beginDate = Request.QueryString["begindate"];
                    // The begin date applies only if DataValidator.IsDateTime accepts it, and it
                    // is also shown back in the text box.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        base.SqlCondition += " AND Charge_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        base.IfSearch = true;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime eDate = DateTime.Parse(endDate);
                        // Comparing against the next day keeps the end date inclusive when
                        // Charge_Date has a time, so day D becomes Charge_Date < D+1.
                        string strCheckOutDate = eDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        base.SqlCondition += " AND Charge_Date<'" + strCheckOutDate + "'";
                        this.txtEndDate.Text = endDate;
                        base.IfSearch = true;
                    }

                    // 日期规则
                    string dateRule = base.context.GetStringFromQueryString("daterule");
                    // The date rule only reselects the dropdown and adds nothing to the SQL.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                }

                // The count is taken after all filters are appended, so it matches what
                // LoadMainData pages over.
                base.RdCnt = charge.GetDataListCnt(base.SqlCondition);
            }
        }


        /// <summary>
        /// 装载数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL Server 2000, RID is cast to int before sorting. In both cases the highest
                // RID comes first.
                string dbv = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable data = charge.GetDataList(currPage, base.PageSize, base.SqlCondition, dbv);

                base.BindDataAndPager(currPage, data);
                return true;
            }
            catch (Exception ex)
            {
                // Errors are reported through result rather than thrown, and the false return
                // stops Act from rendering.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        #region Ajax
        /// <summary>
        /// 活动操作
        /// </summary>
        /// <param name="actName">活动名称，固化于Act实现，对应JS的actName</param>
        /// <param name="customArg">自定义参数，对应JS的customArg</param>
        /// <param name="pageIndex">页索引，对应JS的pageIndex</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // pageIndex must be an integer string, or int.Parse throws.
            if (actName == "PageTo")
            {
                // 翻页
                if (!LoadMainData(int.Parse(pageIndex)))
                    return;

                this.result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
            }
            else
            {
                // customArg must contain a '$' separating ids from objectId, or the [1] index
                // throws.
                string objectId = customArg.Split(new char[] { '$' })[1];
                string ids = customArg.Split(new char[] { '$' })[0];
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] idArray = ids.Split(new char[] { ',' });
            }
        }
        #endregion

        #region 查询
        public void btnSearch_Click(object sender, EventArgs e)
        {

            string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchfield = this.ddlSearchField.SelectedValue;
            string searchtype = "1";
            string daterule = this.ddlDateRule.SelectedValue;
            string begindate = this.txtBeginDate.Text.Trim();
            string enddate = this.txtEndDate.Text.Trim();
            // Only the keyword, search field, date values, daterule and issearch=1 are sent,
            // because this page has no type dropdowns.
            string queryString = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchfield
                                    + "&seachtype=" + searchtype + "&begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=" + 1;
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
                queryString += "&pagesize=" + Request.QueryString["pagesize"];
            // The redirect ends this request, and the filters are then rebuilt by Page_Load from
            // the query string.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }
        #endregion

        /// <summary>
        /// 获取列表容器
        /// </summary>
        protected override Repeater RpMainData
        {
            // This repeater is what the base pager binds and renders.
            get { return this.rpMain; }
        }
    }
}
