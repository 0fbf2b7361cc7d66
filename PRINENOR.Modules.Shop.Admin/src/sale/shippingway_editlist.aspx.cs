/*
 * Lists shipping ways in a paged repeater, with a keyword search and single-item delete. The first
 * load builds an SQL filter from the keywords query string and stores the total row count. Later
 * asynchronous actions reach Act, which either rebinds a page and renders the repeater as HTML
 * into result, or deletes one way and puts a message in result. The search button does not filter
 * directly: it redirects to this page with the keywords in the query string, so Page_Load always
 * rebuilds the filter.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.Utils;

using PRINENOR.FX.Core;

namespace PRINENOR.Modules.Shop.Admin.sale
{
    public partial class shippingway_editlist : PRINENOR.Modules.Shop.WebBase.BasePage_EditList_Pager_NoFresh
    {
        private PRINENOR.Modules.Shop.Core.Business.Sale.ShippingWay shippingWay = new PRINENOR.Modules.Shop.Core.Business.Sale.ShippingWay();

        private void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                this.SaveCurrentPageIndex(this.hfCurrPage);
                this.IfSearch = false;
                // 1>0 is always true, so keyword clauses can be appended with AND. The keywords
                // are filtered and have single quotes doubled before they go into the LIKE
                // pattern.
                this.SqlCondition = "1>0";
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords)) { this.SqlCondition = this.SqlCondition + " AND Way_Name LIKE '%" + keywords.Replace("'", "''") + "%'"; this.txtKeyWords.Text = keywords; this.IfSearch = true; }
                // RdCnt holds the total number of matching rows for the pager; it is set only here
                // and on CompletePageTo.
                this.RdCnt = this.shippingWay.GetDataListCnt(this.SqlCondition);
            }
        }

        #region 绑定数据

        /// <summary>
        /// 绑定主数据
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL Server 2000, rows are ordered by Way_ID cast to int; on other versions
                // they are ordered by the column as it is.
                string order = FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(Way_ID as int) ASC" : "Way_ID ASC";
                DataTable dt = this.shippingWay.GetDataList(currPage, this.PageSize, this.SqlCondition, order);
                this.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // A failure is reported through result rather than an exception, and the false
                // return keeps Act from rendering the repeater.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // CompletePageTo recounts the rows first so the pager reflects changes such as
                // deletions, while PageTo reuses the stored count.
                if (actName == "CompletePageTo") { this.RdCnt = this.shippingWay.GetDataListCnt(this.SqlCondition); }
                if (this.LoadMainData(int.Parse(pageIndex)))
                {
                    result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                }
                return;
            }

            // customArg must contain a $. The part before it is the comma-separated ids, so "5$x"
            // gives the ids "5".
            string extraArg = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];

            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] id = ids.Split(',');

            #region 执行删除

            if (actName == "Del")
            {
                // Only one id is allowed per delete; "3,5$" splits into two ids and is refused.
                if (id.Length > 1) { result = "每次只能选中一项进行删除！"; return; }
                try
                {
                    string error_info = null;
                    // Delete signals a refused deletion by returning false with error_info set.
                    // int.Parse throws on a non-numeric id, and the catch turns that into a
                    // message.
                    if (!this.shippingWay.Delete(int.Parse(ids), ref error_info)) { result = "删除失败：" + error_info; return; }

                    result = "删除成功！";
                    return;
                }
                catch (Exception ex)
                {
                    result = "删除失败：" + ex.Message;
                    return;
                }
            }

            #endregion
        }

        /// <summary>
        /// Gives the base page access to this page's repeater.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get
            {
                return this.rpMain;
            }
        }

        #endregion

        #region 事件

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to the tooltip placeholder counts as no keyword, so the placeholder
            // itself is never searched for.
            string _keywords = this.txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string qsKeywords = "keywords=" + Server.UrlEncode(_keywords) + "&issearch=1";
            // The page size from the current query string is carried over so the redirected page
            // keeps it.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"])) { qsKeywords = qsKeywords + "&pagesize=" + Request.QueryString["pagesize"]; }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qsKeywords, true);
        }

        #endregion
    }
}
