/*
 * Lists flash-sale activities with status '1' whose end date has already passed, fifty per page,
 * with a pager bar. On the first request Page_Load builds the filter, sort order and page URL and
 * keeps them in ViewState so they survive postbacks. It then counts matching rows through Creator
 * to build the navigation HTML and fills the repeater through LoadProducts. Postbacks do not
 * reload the list.
 */
using System;
using System.Data;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Shop.Core.Business.Operation.Flashsale;
using PRINENOR.Modules.Shop.Templates.standard.ClassLibrary;
using PRINENOR.Controls.Pager;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public class flashsale_history : BasePage
    {
        protected HtmlForm form1;
        protected Repeater rpActivities;
        protected Label lblHidden;

        Activity activity = new Activity();
        public int pageSize = 50, currPage = 1;

        public int RdCnt
        {
            // These ViewState-backed properties throw when read before they are set, because the
            // cast and ToString assume a stored value.
            get { return (int)ViewState["RdCnt"]; }
            set { ViewState["RdCnt"] = value; }
        }

        public string PageInfo
        {
            get { return ViewState["PageInfo"].ToString(); }
            set { ViewState["PageInfo"] = value; }
        }

        public string PageName
        {
            get { return ViewState["PageName"].ToString(); }
            set { ViewState["PageName"] = value; }
        }

        public string SqlCondition
        {
            get { return ViewState["SqlCondition"].ToString(); }
            set { ViewState["SqlCondition"] = value; }
        }

        public string KeyWords
        {
            get { return ViewState["KeyWords"].ToString(); }
            set { ViewState["KeyWords"] = value; }
        }

        public bool IfSearch
        {
            get { return (bool)ViewState["IfSearch"]; }
            set { ViewState["IfSearch"] = value; }
        }

        public string OrderBy
        {
            get { return ViewState["OrderBy"].ToString(); }
            set { ViewState["OrderBy"] = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            currPage = context.GetIntFromQueryString("Page");
            // A value of -1 means the Page parameter is unusable, so the first page is shown.
            if (currPage == -1)
            {
                currPage = 1;
            }

            if (!Page.IsPostBack)
            {
                IfSearch = false;
                // Invariant culture keeps the date text in a fixed format whatever the server
                // locale, so the filter compares end dates against the current minute.
                string strDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                SqlCondition = "Activity_Status='1' AND Activity_End_Date<'" + strDate + "'";
                OrderBy = "Activity_Begin_Date ASC";
                PageName = Request.CurrentExecutionFilePath + "?";
                Creator p = new Creator();
                RdCnt = p.GetRdCnt(activity.GetDataListCnt(SqlCondition));
                // currPage is passed by ref, so LoadProducts reads whatever page number
                // ShowPageNavigation leaves in it.
                PageInfo = p.ShowPageNavigation(ref currPage, RdCnt, pageSize, 10, PageName, "");
                LoadProducts(currPage);
            }
        }


        private void LoadProducts(int currPage)
        {
            // The query reads the field this.currPage, not the parameter; from Page_Load both hold
            // the same value.
            DataTable dt = activity.GetDataList(this.currPage, pageSize, SqlCondition, OrderBy);
            int count = dt.Rows.Count;
            // With no rows the repeater is hidden and lblHidden shows a centred message. IfSearch
            // chooses between the no-match text and the no-activities text, and it is false on
            // first load, so the no-activities text shows.
            if (count == 0)
            {
                this.rpActivities.Visible = false;
                if (this.IfSearch == true)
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
                this.rpActivities.DataSource = dt;
                this.rpActivities.DataBind();
            }
        }
    }
}
