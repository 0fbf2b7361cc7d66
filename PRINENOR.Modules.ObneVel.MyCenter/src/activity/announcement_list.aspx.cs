/*
 * Lists released member announcements one page at a time. On the first GET, Page_Load builds
 * SqlCondition from fixed clauses plus optional keyword and status filters taken from the query
 * string, and stores the match count in RdCnt. Act handles the PageTo and CompletePageTo actions:
 * it reloads the requested page through LoadMainData and returns the rendered repeater HTML in
 * result. The search button and the status list do not filter directly. They redirect back to this
 * page with the filters in the query string, so Page_Load rebuilds the condition.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business.CorporateAffairs;
using PRINENOR.Modules.ObneVel.MyCenter.WebBase;
using Enums = PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.MyCenter.activity
{
    public class announcement_list : BasePage_EditList_Pager_NoFresh
    {
        #region 控件声明

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;

        protected System.Web.UI.HtmlControls.HtmlGenericControl searchBar;
        protected System.Web.UI.WebControls.DropDownList ddlStatus;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;

        protected System.Web.UI.WebControls.Button btnSearch;

        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;//记录当前页码

        #endregion

        #region 私有变量声明

        Announcement announcement = new Announcement();

        #endregion

        #region Page生命期的各事件

        #region Page_Load()
        private void Page_Load(object sender, System.EventArgs e)
        {

            // The filter and count are built only on the first GET. Postbacks and Act calls reuse
            // the SqlCondition and RdCnt values inherited from the base page.
            if (!Page.IsPostBack)
            {
                LoadStatusItems();

                SaveCurrentPageIndex(hfCurrPage);
                this.IfSearch = false;

                // The base filter always keeps only Normal rows with Released status and the
                // Huiyuantongzhi type, each enum written as a quoted integer.
                SqlCondition = "Row_State='" + (int)Enums.Announcement.RowState.Normal
                    + "' AND Status='" + (int)Enums.Announcement.Status.Released
                    + "' AND Announcement_Type='" + (int)Enums.Announcement.AnnoucementType.Huiyuantongzhi + "'";

                // The keyword goes through FiltrateSqlInjectionCharacters and then into a
                // contains-match, so "abc" adds TITLE LIKE '%abc%'.
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!String.IsNullOrEmpty(keywords))
                {
                    SqlCondition += " AND TITLE LIKE '%" + keywords + "%'";

                    txtKeyWords.Text = keywords;

                    this.IfSearch = true;
                }

                // -1 means no status filter. Any other value is appended unquoted as an integer
                // clause.
                int status = context.GetIntFromQueryString("status");
                if (status != -1)
                {
                    SqlCondition += " AND Status=" + status;
                    this.IfSearch = true;
                    try
                    {
                        this.ddlStatus.ClearSelection();
                        // FindByValue returns null for an unknown value, so setting Selected
                        // throws and the empty catch leaves nothing selected.
                        this.ddlStatus.Items.FindByValue(status.ToString()).Selected = true;
                    }
                    catch { }
                }

                //计算出满足条件的记录数
                this.RdCnt = announcement.GetDataListCnt(SqlCondition);
            }
        }
        #endregion

        #region LoadMainData()

        /// <summary>
        /// Fetches one page of PageSize rows, with pinned rows (Is_SetTop) first and then the
        /// highest RID, and binds the repeater and pager. On an exception it puts the message in
        /// result and returns false, so Act returns without rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                //检索出满足条件的当前页的记录
                string OrderBy = "Is_SetTop DESC,RID DESC";
                DataTable dt = announcement.GetDataList(currPage, PageSize, SqlCondition, OrderBy);

                BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion

        #endregion

        #region 系统生成的一般Web Form Designer代码

        /// <summary>
        /// PageTo keeps the count from the first load. CompletePageTo recounts first so the pager
        /// matches the current data. Any other action name does nothing. int.Parse throws on a
        /// non-numeric pageIndex.
        /// </summary>
        override protected void Act(string actName, string customArg, string pageIndex)
        {
            //检索某页
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    //计算出满足条件的记录数
                    this.RdCnt = announcement.GetDataListCnt(SqlCondition);
                }

                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                //设置响应内容
                this.result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        public void btnSearch_Click(System.Object sender, System.EventArgs e)
        {
            string status = ddlStatus.SelectedValue;
            // Text equal to keywords_ToolTip is treated as no keyword, so placeholder text is
            // never searched.
            string keyWords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();

            // Keywords are URL-encoded, and pagesize is carried over only when the current URL has
            // one. Redirect with true ends the current response.
            string urlQueryStr = "status=" + status + "&keywords=" + Server.UrlEncode(keyWords) + "&issearch=1";

            if (!String.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                urlQueryStr += "&pagesize=" + Request.QueryString["pagesize"];
            }

            Response.Redirect(Request.CurrentExecutionFilePath + "?"
                + urlQueryStr, true);
        }
        /// <summary>
        /// Changing the status runs the same redirect as the search button.
        /// </summary>
        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        public void LoadStatusItems()
        {
            // The leading item has an empty value. Each Status enum value follows, with its
            // converter text as the label and its integer as the value.
            ddlStatus.Items.Add(new ListItem("公告状态", ""));

            System.Array values = System.Enum.GetValues(typeof(Enums.Announcement.Status));

            // Unboxing each enum value to int needs the enum's underlying type to be int, or the
            // loop throws InvalidCastException.
            foreach (int value in values)
            {
                ListItem li = new ListItem(Enums.AnnouncementConverter.StatusConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                ddlStatus.Items.Add(li);
            }
        }

        /// <summary>
        /// The base class binds and renders pages through this repeater.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData { get { return myRepeater; } }

        #endregion
    }
}
