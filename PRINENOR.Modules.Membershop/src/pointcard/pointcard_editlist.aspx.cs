/*
 * Lists point cards in a paged repeater that can be filtered by name keyword, status and card
 * type, and enables, disables or deletes selected rows. On the first non-postback request,
 * Page_Load builds SqlCondition from the query string, or defaults to enabled cards when issearch
 * is absent. It also shows the filter in the controls and stores the matching row count in RdCnt.
 * Searching never filters in place: btnSearch_Click and both dropdown handlers redirect to this
 * page with the filters in the query string, and Page_Load then rebuilds the condition. Later
 * paging and row actions arrive through Act, which reuses SqlCondition and writes its reply to
 * result.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace PRINENOR.Modules.Membershop.pointcard
{
    public class pointcard_editlist : PRINENOR.Modules.Membershop.WebBase.BasePage_EditList_Pager_NoFresh
    {
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlStatus;
        protected DropDownList ddlPointCardType;
        protected TextBox txtKeyWords;
        protected Button btnSearch;
        protected Repeater rpMain;
        protected HiddenField hfCurrPage;

        /// <summary>
        /// One business object is shared by Page_Load for counting, LoadMainData for the page data,
        /// and Act for deleting and updating status.
        /// </summary>
        PRINENOR.Modules.Membershop.Core.Business.PointCard.PointCard pointCard = new PRINENOR.Modules.Membershop.Core.Business.PointCard.PointCard();

        /// <summary>
        /// Exposes rpMain to the base page through this override.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }

        private void Page_Load(object sender, EventArgs e)
        {
            // The filter is set up only on a non-postback request; on postbacks this block is
            // skipped and SqlCondition is not touched here.
            if (!Page.IsPostBack)
            {
                // Both lists are filled before the query string is read, because the FindByValue
                // calls below select items in them.
                this.LoadStatusItems();
                this.LoadPointCardTypeItems();
                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                // '1>0' is an always-true seed, so every later filter can be appended as " AND
                // ...".
                SqlCondition = "1>0";

                // With no issearch parameter the request is treated as a plain visit: the list
                // shows enabled cards and that status is preselected.
                if (Request.QueryString["issearch"] == null)
                {
                    //首次访问页面
                    string status = ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Enabled).ToString("d");
                    // The status value is the Enabled enum member's numeric value formatted as
                    // text, and the same text is looked up in ddlStatus below.
                    SqlCondition += " AND Status='" + status + "'";
                    IfSearch = true;
                    // The empty catch covers FindByValue returning null when no item matches; the
                    // dropdown is then left with nothing selected.
                    try
                    {
                        ddlStatus.ClearSelection();
                        ddlStatus.Items.FindByValue(status).Selected = true;
                    }
                    catch { }
                }
                else
                {
                    //[1]参数接收与处理
                    string keywords = Request.QueryString["keywords"];
                      // Single quotes are doubled before the keyword goes inside the N'...'
                      // literal. For example, O'Neil becomes O''Neil in the SQL, while the text
                      // box gets the keyword as received.
                      if (!string.IsNullOrEmpty(keywords))
                    {
                        SqlCondition += " AND PointCard_Name LIKE N'%" + keywords.Replace("'", "''") + "%'";
                        txtKeyWords.Text = keywords;
                        IfSearch = true;
                    }

                    // -1 is treated as "no status filter". Any other integer is added to the
                    // condition and reselected in ddlStatus.
                    int status = context.GetIntFromQueryString("status");
                    if (status != -1)
                    {
                        SqlCondition += " AND Status='" + status + "'";
                        IfSearch = true;
                        try
                        {
                            ddlStatus.ClearSelection();
                            ddlStatus.Items.FindByValue(status.ToString()).Selected = true;
                        }
                        catch { }
                    }
                    string cardtype = context.GetStringFromQueryString("cardtype");
                    int cardTypeValue;
                    // cardtype is used only when it parses as an int, and the parsed value is
                    // written back as text. For example, '03' becomes '3' in both the SQL and the
                    // dropdown lookup. The empty value of the first list item fails TryParse, so
                    // it adds no filter.
                    if (!string.IsNullOrEmpty(cardtype) && int.TryParse(cardtype, out cardTypeValue))
                    {
                        cardtype = cardTypeValue.ToString();
                        SqlCondition += " AND PointCard_Type='" + cardtype + "'";
                        IfSearch = true;
                        try
                        {
                            ddlPointCardType.ClearSelection();
                            ddlPointCardType.Items.FindByValue(cardtype).Selected = true;
                        }
                        catch { }
                    }
                }
                // The total count is computed once here for the final condition; paging through
                // Act reuses it unless a CompletePageTo action asks for a recount.
                RdCnt = pointCard.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// Fetches one page for the current SqlCondition and binds it. On an exception it puts the
        /// message in result and returns false, so Act stops before rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {                
                // With the SQL2000 setting, PointCard_ID is cast to int in the ORDER BY so rows
                // sort by numeric value. Without the cast, text IDs would put '10' before '9'.
                string strOrderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(PointCard_ID as int) ASC" : "PointCard_ID ASC";
                DataTable dt = pointCard.GetDataList(currPage, PageSize, SqlCondition, strOrderBy);
                BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Dispatches on actName. Paging actions render the repeater into result. Del, Enable and
        /// Disable read customArg as "ids$text", where ids is a comma-separated list.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region 页面跳转

            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // CompletePageTo recounts rows first, so the pager reflects rows added or removed
                // since the count in Page_Load.
                if (actName == "CompletePageTo")
                {
                    RdCnt = pointCard.GetDataListCnt(SqlCondition);
                }

                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                // The rendered repeater HTML becomes the reply to a paging action.
                this.result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }

            #endregion

            // Both parts come from splitting customArg on '$', so customArg must contain one;
            // without it, index [1] throws.
            string responseText = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            // An empty id list ends the response at once with an "ERROR|" reply instead of going
            // through result.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End(); return;
            }

            string[] arr_Obj = ids.Split(',');

            #region 删除

            if (actName == "Del")
            {
                //专用验证
                if (arr_Obj.Length > 1)
                {
                    // Delete accepts exactly one id. With a list such as '5,7', nothing is deleted
                    // and only this message is returned.
                    this.result = "每次只能选中一项进行删除！";
                    return;
                }

                try
                {
                    string errorInfo = null;

                    // Delete can fail by returning false with errorInfo or by throwing; both paths
                    // end with a failure message in result.
                    if (!pointCard.Delete(ids, out errorInfo))
                    {
                        result = "删除失败：" + errorInfo;
                    }
                    else
                    {
                        result = "删除成功！";
                    }
                }
                catch (Exception ex)
                {
                    result = "删除失败：" + ex.Message;
                }

                return;
            }

            #endregion

            #region 启用

            if (actName == "Enable")
            {
                int executeRows = 0;
                int errorRows = 0;

                // Each id is updated on its own, so one failure does not stop the rest; a thrown
                // exception counts as a failure just like a false return.
                foreach (string item in arr_Obj)
                {
                    try
                    {
                        if (!pointCard.UpdateStatus(item, ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Enabled).ToString("d")))
                        {
                            errorRows++;
                        }
                        else
                        {
                            executeRows++;
                        }
                    }
                    catch (Exception)
                    {
                        errorRows++;
                    }
                }

                // For example, ids '1,2,3' with one failed update report 3 selected, 2 updated and
                // 1 failed.
                this.result = "操作完毕！共选中 " + arr_Obj.Length.ToString() + " 条记录，更新成功 " + executeRows.ToString() + " 条，失败 " + errorRows.ToString() + " 条！";
                return;
            }

            #endregion

            #region 禁用

            if (actName == "Disable")
            {
                int executeRows = 0;
                int errorRows = 0;

                foreach (string item in arr_Obj)
                {
                    try
                    {
                        // Same loop as Enable, but it writes the Disabled enum value instead.
                        if (!pointCard.UpdateStatus(item, ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Disabled).ToString("d")))
                        {
                            errorRows++;
                        }
                        else
                        {
                            executeRows++;
                        }
                    }
                    catch (Exception)
                    {
                        errorRows++;
                    }
                }

                this.result = "操作完毕！共选中 " + arr_Obj.Length.ToString() + " 条记录，更新成功 " + executeRows.ToString() + " 条，失败 " + errorRows.ToString() + " 条！";
                return;
            }

            #endregion
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            //参数说明：
            //keywords参数：搜索框搜索关键字
            //status参数：状态
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string status = ddlStatus.SelectedValue;
            string cardType= ddlPointCardType.SelectedValue;

            // The filters travel in the query string with issearch=1, which makes Page_Load take
            // its search branch. A keyword equal to keywords_ToolTip counts as empty, and only the
            // keyword is URL-encoded.
            string args = "keywords=" + Server.UrlEncode(keywords) + "&status=" + status + "&cardtype=" + cardType + "&issearch=1";
            // The current pagesize parameter is carried forward so the chosen page size survives
            // the search.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"])) args += "&pagesize=" + Request.QueryString["pagesize"];

            // Passing true ends the current response, so nothing after the redirect runs.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + args, true);
        }

        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing either dropdown runs the same redirect as the search button.
            this.btnSearch_Click(sender, e);
        }

        protected void ddlPointCardType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 绑定状态下拉菜单
        /// </summary>
        public void LoadStatusItems()
        {
            // The first item has an empty value and stands for "any status".
            ddlStatus.Items.Add(new ListItem("状态", ""));
            Array arrays = Enum.GetValues(typeof(PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus));
            ListItem li;
            // Each enum member becomes an item whose value is its integer as text, which is the
            // form Page_Load looks up with FindByValue.
            foreach (int i in arrays)
            {
                li = new ListItem(PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatusConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                this.ddlStatus.Items.Add(li);
            }
        }
        /// <summary>
        /// 绑定卡类型下拉菜单
        /// </summary>
        public void LoadPointCardTypeItems()
        {
            // The empty-valued first item stands for "any card type" and fails the int.TryParse
            // check in Page_Load.
            ddlPointCardType.Items.Add(new ListItem("卡类型", ""));
            Array arrays = Enum.GetValues(typeof(PRINENOR.Modules.Membershop.Core.Enums.PointCard.PointCardType));
            ListItem li;
            foreach (int i in arrays)
            {
                li = new ListItem(PRINENOR.Modules.Membershop.Core.Enums.PointCard.PointCardTypeConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                this.ddlPointCardType.Items.Add(li);
            }
        }
    }
}
