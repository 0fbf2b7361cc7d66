/*
 * Lists released, normal-state announcements of type '2' with paging, optionally narrowed by title
 * keywords and status taken from the query string. On first load Page_Load fills the status
 * dropdown, builds SqlCondition and stores the record count RdCnt. Later paging calls come through
 * Act, which loads one page with that condition and returns the rendered repeater HTML as the
 * result. The search button and the status dropdown turn the chosen values into query values and
 * redirect to the same page, so each search starts again with a first load.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.Utils;


namespace PRINENOR.Modules.MyCenter.activity
{
    public class announcement_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One business object supplies both the row count and each page of rows for every request
        /// on this page.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs.Announcement announcement = new Membershop.Core.Business.CorporateAffairs.Announcement();

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl searchBar;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected DropDownList ddlStatus;
        protected TextBox txtKeyWords;
        protected Button btnSearch;
        protected Repeater rpMain;
        protected HiddenField hfCurrPage;

        #region 页面初始化
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Items are added on first load only, so the dropdown is not filled twice on a
                // postback.
                this.LoadStatusItems();

                this.SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = false;
                // The base condition keeps only normal-state, released rows of Announcement_Type
                // '2'; each enum value is cast to int and written as plain digits.
                this.SqlCondition = "Row_State='" + ((int)PRINENOR.Modules.Membershop.Core.Enums.Announcement.RowState.Normal).ToString("d") + "' AND Status='" + ((int)PRINENOR.Modules.Membershop.Core.Enums.Announcement.Status.Released).ToString("d") + "' AND Announcement_Type='2'";

                // Keywords go through FiltrateSqlInjectionCharacters, and single quotes are
                // doubled before they go into the LIKE pattern, which matches the text anywhere in
                // TITLE.
                string strAdvType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(strAdvType))
                {
                    SqlCondition += " AND TITLE LIKE '%" + strAdvType.Replace("'", "''") + "%'";
                    this.txtKeyWords.Text = strAdvType;
                    this.IfSearch = true;
                }

                // A value of -1 is treated as no status given.
                int status = this.context.GetIntFromQueryString("status");
                if (status != -1)
                {
                    // status is an int, so it goes into the SQL unquoted; it is ANDed with the
                    // fixed Status term above, so a row must match both.
                    SqlCondition += " AND Status="+status;
                    IfSearch = true;
                    try
                    {
                        this.ddlStatus.ClearSelection();
                        // FindByValue returns null for a value not in the list; the empty catch
                        // leaves the dropdown unselected instead of failing.
                        this.ddlStatus.Items.FindByValue(status.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }

                // The count is taken once here; PageTo reuses it, while CompletePageTo recomputes
                // it.
                RdCnt = announcement.GetDataListCnt(SqlCondition);
            }
        }

        private bool LoadMainData(int currPage)
        {
            try
            {
                // Rows with a higher Is_SetTop come first, then newer RIDs.
                string orderBy = "Is_SetTop DESC,RID DESC";
                DataTable dt = announcement.GetDataList(currPage, this.PageSize, this.SqlCondition, orderBy);

                this.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                base.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion 页面初始化

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //本页面使用局部刷新方法进行数据获取
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // CompletePageTo refreshes RdCnt before loading, so the pager total follows the
                // current data.
                if (actName == "CompletePageTo")
                {
                    RdCnt = announcement.GetDataListCnt(SqlCondition);
                }

                // pageIndex must be an integer string, or Int32.Parse throws.
                bool result_LoadMainData = LoadMainData(Int32.Parse(pageIndex));
                if (!result_LoadMainData)
                {
                    // On failure, result already holds the error text set by LoadMainData.
                    return;
                }

                Control contorl = new Control();
                // The response is the HTML of the rebound repeater; any other action name does
                // nothing here.
                base.result = contorl.RenderControl(rpMain);
                return;
            }
        }

        
        #region 搜索及筛选
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            string status = ddlStatus.SelectedValue;
            // Text equal to keywords_ToolTip counts as no keywords.
            string searchKeywords = (txtKeyWords.Text.Trim() == this.keywords_ToolTip) ? "" : txtKeyWords.Text.Trim();
            // Keywords are URL-encoded; status is the selected value, which is empty for the
            // leading item, and issearch=1 marks the request as a search.
            string parm = "status=" + status + "&keywords=" + Server.UrlEncode(searchKeywords) + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                parm = parm + "&pagesize=" + Request.QueryString["pagesize"]; ;
            }

            Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + parm, true);
        }

        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the status runs the same redirect as the search button.
            btnSearch_Click(sender, e);
        }
        #endregion

        #region 界面元素初始化

        public void LoadStatusItems()
        {
            this.ddlStatus.Items.Add(new ListItem("公告状态", ""));
            Array itemValues = Enum.GetValues(typeof(PRINENOR.Modules.Membershop.Core.Enums.Announcement.Status));
            // Each enum value is read as an int and listed with its text from StatusConverter.
            foreach (int itemValue in itemValues)
            {
                string itemText = Membershop.Core.Enums.AnnouncementConverter.StatusConverter.Convert_Value_ToText(itemValue.ToString());

                ListItem item = new ListItem(itemText, itemValue.ToString());
                this.ddlStatus.Items.Add(item);
            }
            
        }
        #endregion 

        #region 自定义属性
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }
        #endregion 自定义属性
    }
}
