/*
 * Lists active flash-sale activities whose end time has not yet passed, one page at a time. On the
 * first request Page_Load builds the filter and sort, counts matching rows for the pager, renders
 * the navigation and then calls LoadProducts, which binds one page of rows to the repeater or
 * shows a placeholder. The filter, sort, pager HTML and count are kept in ViewState, so a postback
 * runs no query and rebuilds none of them.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.Modules.Shop.Core.Business.Operation.Flashsale;
using PRINENOR.Modules.Shop.Core.Models;
using PRINENOR.Utils;
using PRINENOR.Controls.Pager;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class flashsale : PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage
    {
        Activity activity = new Activity();
        public int pageSize = 50;
        public int currPage = 1;
        #region encapsule data from & save into viewstate

        /// <summary>
        /// Each accessor casts straight from ViewState, so reading one before it is assigned
        /// throws; only the first-request branch of Page_Load assigns them.
        /// </summary>
        public int RdCnt { get { return (int)this.ViewState["RdCnt"]; } set { this.ViewState["RdCnt"] = value; } }
        public string PageInfo { get { return this.ViewState["PageInfo"].ToString(); } set { this.ViewState["PageInfo"] = value; } }
        public string PageName { get { return this.ViewState["PageName"].ToString(); } set { this.ViewState["PageName"] = value; } }
        public string SqlCondition { get { return this.ViewState["SqlCondition"].ToString(); } set { this.ViewState["SqlCondition"] = value; } }
        public string KeyWords { get { return this.ViewState["KeyWords"].ToString(); } set { this.ViewState["KeyWords"] = value; } }
        public bool IfSearch { get { return (bool)this.ViewState["IfSearch"]; } set { this.ViewState["IfSearch"] = value; } }
        public string OrderBy { get { return this.ViewState["OrderBy"].ToString(); } set { this.ViewState["OrderBy"] = value; } }
        #endregion

        #region page event
        protected void Page_Load(object sender, EventArgs e)
        {
            // The page number is read on every request, postbacks included; -1 is treated as no
            // page given and becomes 1.
            this.currPage = context.GetIntFromQueryString("Page");
            if (this.currPage == -1)
            {
                this.currPage = 1;
            }

            if (!Page.IsPostBack)
            {
                this.IfSearch = false;
                // Invariant culture keeps the literal in yyyy-MM-dd HH:mm form whatever the server
                // culture is. Seconds are dropped, so the cutoff is the start of the current
                // minute.
                string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);                
                this.SqlCondition = "Activity_Status='1' AND Activity_End_Date>='" + now + "'";
                this.OrderBy = "Activity_Begin_Date ASC";
                

                // Ends in '?' so that anything appended to it starts the query string.
                PageName = Request.CurrentExecutionFilePath + "?" ;
                Creator pageNavigationCreator = new PRINENOR.Controls.Pager.Creator();
                RdCnt = pageNavigationCreator.GetRdCnt(this.activity.GetDataListCnt(SqlCondition));
                // currPage goes by ref, so the pager may write back to the field. LoadProducts
                // fetches using that field, so the value the pager leaves decides the page shown.
                PageInfo = pageNavigationCreator.ShowPageNavigation(ref currPage, RdCnt, pageSize, 10, PageName, "");
                LoadProducts(currPage);
            }
        }
        #endregion

        #region load data

        /// <summary>
        /// 加载商品
        /// </summary>
        private void LoadProducts(int currPage)
        {
            DataTable dtActivity = this.activity.GetDataList(this.currPage, this.pageSize, SqlCondition, OrderBy);
            int resultCnt = dtActivity.Rows.Count;
            // An empty page hides the repeater and writes a centred message into lblHidden: the
            // no-match text when IfSearch is set, otherwise the no-activities text.
            if (resultCnt == 0)
            {
                this.rpActivities.Visible = false;
                if (this.IfSearch)
                {
                    this.lblHidden.Text = "<table width=100% height=200><tr><td align=center style='font-size:14px;'>没有找到符合查询条件的记录</td></tr></table>";
                }
                else
                {
                    this.lblHidden.Text = "<table width=100% height=200><tr><td align=center style='font-size:14px;'>暂无抢购活动.</td></tr></table>";
                }
            }
            else
            {
                this.rpActivities.DataSource = dtActivity;
                this.rpActivities.DataBind();
            }
        }
        #endregion
    }
}
