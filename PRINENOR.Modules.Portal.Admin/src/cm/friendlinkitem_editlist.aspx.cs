/*
 * Lists friend-link items with paging and filters by category, status and keyword. It also runs
 * bulk delete, release and close, and updates order indexes. A request carrying an act query value
 * is handled as a standalone call that ends in ResponseOk or ResponseError. On the first GET the
 * page builds SqlCondition from the query string and counts the matching rows. Later async calls
 * arrive through Act, which either re-renders rpMain for one page or applies an action to a
 * comma-separated id list. The search controls only redirect, so filters always travel in the
 * query string.
 */
using System;
using System.Collections.Generic;
using System.Data;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;
using PRINENOR.Modules.Portal.WebBase;
using PRINENOR.Modules.Portal.Core;
using PRINENOR.Modules.Portal.Core.Enums.Friendlink;

using PRINENOR.Modules.Portal.Core.Business.CM;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class friendlinkitem_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One business object serves every database step on this page: counting, listing,
        /// deleting, status changes and order updates.
        /// </summary>
        private FriendlinkItem linkItem = new FriendlinkItem();

        #region [ Page_Load ]

        private void Page_Load(object sender, System.EventArgs e)
        {
            #region [ 专用Action ]

            // Only "updateOrderIndex" is recognised; any other non-empty act leaves opSuccess
            // false and ends in ResponseError. In every case the normal page setup below is
            // skipped.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool opSuccess = false;
                string errorInfo = null;
                switch (act)
                {
                    case "updateOrderIndex":
                        opSuccess = UpdateOrderIndex(out errorInfo);
                        break;
                }
                if (opSuccess) { ResponseOk(); return; }
                if (string.IsNullOrEmpty(act)) { errorInfo = "未知的参数值：act=" + act; }
                ResponseError(errorInfo); return;
            }

            #endregion


            // Filter and count setup runs only on the first request. Act later reads SqlCondition
            // and may reassign RdCnt.
            if (!Page.IsPostBack)
            {
                LoadCategories();
                LoadStatusItems();

                //设置隐藏域中存储的当前页码：用于指引"导航"
                SaveCurrentPageIndex(hfCurrPage);


                #region 构造查询参数

                IfSearch = false;
                // "1>0" is always true, so each filter below can be appended with a leading AND.
                // With no filters it matches every row.
                SqlCondition = "1>0";

                string reqkeywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(reqkeywords))
                {
                    // Single quotes are doubled so the keyword stays inside the string literal.
                    // For example, a surviving O'Neil becomes LinkItem_Name LIKE '%O''Neil%'.
                    SqlCondition += " AND LinkItem_Name LIKE '%" + reqkeywords.Replace("'", "''") + "%'";
                    txtKeyWords.Text = reqkeywords;
                    IfSearch = true;
                }

                string categoryID = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("categoryID"));
                if (!string.IsNullOrEmpty(categoryID))
                {
                    SqlCondition += " AND Category_ID='" + categoryID.ToString().Replace("'", "''") + "'";
                    IfSearch = true;
                    // FindByValue returns null when the value is not in the list, so setting
                    // Selected throws. The catch then leaves the list cleared while the SQL filter
                    // still applies.
                    try { ddlCategories.ClearSelection(); ddlCategories.Items.FindByValue(categoryID.ToString()).Selected = true; }
                    catch { }
                }


                string status = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("status"));
                if (!string.IsNullOrEmpty(status))
                {
                    SqlCondition += " AND Status='" + status.ToString().Replace("'", "''") + "'";
                    IfSearch = true;
                    try { ddlStatus.ClearSelection(); ddlStatus.Items.FindByValue(status.ToString()).Selected = true; }
                    catch { }
                }
                #endregion

                // The total row count feeds the pager; the rows for each page are fetched later
                // through Act.
                RdCnt = linkItem.GetDataListCnt(SqlCondition);
            }
        }

        #endregion


        #region [ LoadMainData ]

        /// <summary>
        /// Fetches one page of rows ordered by Order_Index, with LinkItem_ID breaking ties so equal
        /// indexes keep a stable order, and binds them together with the pager. On failure it puts
        /// the message in result and returns false, so Act returns without rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderCondition = "Order_Index ASC,LinkItem_ID ASC";
                DataTable dt = linkItem.GetDataList(currPage, PageSize, SqlCondition, orderCondition);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region [ 获取绑定父页控件的异步方式 ]

            // PageTo renders the requested page using the existing count. CompletePageTo recounts
            // first, so the pager total reflects rows added or removed since the count was taken.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    RdCnt = linkItem.GetDataListCnt(SqlCondition);
                }

                if (!LoadMainData(int.Parse(pageIndex))) { return; }
                // The rendered HTML of rpMain becomes the body of the async response.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }

            #endregion

            // customArg has the form ids$sibling. For "3,7,9$x", index 0 gives the id list "3,7,9"
            // and index 1 gives "x". Without a '$' the [1] index throws IndexOutOfRangeException.
            string siblingControlString = customArg.Split(new char[1] { '$' })[1];
            string values = customArg.Split(new char[1] { '$' })[0];
            if (values.Length == 0) { Response.Write("ERROR|参数[ids]的长度为0!"); Response.End(); }
            // Each id is processed on its own below, so one bad id only adds to the failure count.
            string[] ids = values.Split(new char[1] { ',' });
            string errorInfo = string.Empty;

            #region 删除

            if (actName == "Del")
            {
                int successCount = 0;
                int fails = 0;
                string authorCode = base.EmployeeID;
                string authorName = base.EmployeeName;
                System.DateTime authorDate = System.DateTime.Now;
                errorInfo = null;
                foreach (string id in ids)
                {
                    try
                    {
                        // A false return, or any exception such as an id that fails int.Parse,
                        // counts as one failure and the loop moves on to the next id.
                        if (linkItem.Delete(int.Parse(id), ref errorInfo))
                        {
                            successCount += 1;
                        }
                        else
                        {
                            fails += 1;
                        }
                    }
                    catch (Exception)
                    {
                        fails += 1;
                    }
                }
                // For example, three ids selected with two deleted and one failing reports 3, 2
                // and 1.
                result = "操作完毕！共选中 " + ids.Length + " 条记录，删除成功 " + successCount + " 条，失败 " + fails + " 条！";
                return;
            }

            #endregion

            #region [ 发布 ]

            if (actName == "Release")
            {
                int successCount = 0;
                int fails = 0;
                string authorCode = base.EmployeeID;
                string authorName = base.EmployeeName;
                System.DateTime authorDate = System.DateTime.Now;

                foreach (string id in ids)
                {
                    try
                    {
                        // "2" is the status value written on release; the status list shows its
                        // text through StatusConverter.
                        if (!linkItem.UpdateStatus(id, "2"))
                        {
                            fails += 1;
                        }
                        else
                        {
                            successCount += 1;
                        }
                    }
                    catch (Exception)
                    {
                        fails += 1;
                    }
                }
                result = "操作完毕！共选中 " + ids.Length + " 条记录，更新成功 " + successCount + " 条，失败 " + fails + " 条！";
                return;
            }

            #endregion

            #region [ 撤消发布 ]

            if (actName == "Close")
            {
                int successCount = 0;
                int fails = 0;
                string authorCode = base.EmployeeID;
                string authorName = base.EmployeeName;
                System.DateTime authorDate = System.DateTime.Now;

                foreach (string id in ids)
                {
                    try
                    {
                        // "3" is the status value written when closing. Success and failure are
                        // counted the same way as for release.
                        if (!linkItem.UpdateStatus(id, "3"))
                        {
                            fails += 1;
                        }
                        else
                        {
                            successCount += 1;
                        }
                    }
                    catch (Exception)
                    {
                        fails += 1;
                    }
                }

                result = "操作完毕！共选中 " + ids.Length + " 条记录，更新成功 " + successCount + " 条，失败 " + fails + " 条！";
            }

            #endregion
        }

        #region [ UpdateOrderIndex ]

        /// <summary>
        /// Reads two parallel comma-separated form fields, txtItemID and txtOrderIndex, and pairs
        /// them by position. For example, "4,5,6" with "1,2" sets item 4 to 1, item 5 to 2 and item
        /// 6 to 0, because a missing index falls back to "0". Rows updated before a failing one
        /// stay updated. The first parse or update exception stops the loop and returns false with
        /// its message, and a missing txtItemID throws in Split and is caught the same way.
        /// </summary>
        private bool UpdateOrderIndex(out string errorInfo)
        {
            errorInfo = string.Empty;

            try
            {
                string itemIDs = Request.Form["txtItemID"];
                string itemIndexs = Request.Form["txtOrderIndex"];
                string[] newItemIDs = itemIDs.Split(new char[1] { ',' });
                string[] newItemIndexs = itemIndexs.Split(new char[1] { ',' });
                if (newItemIDs.Length > 0)
                {
                    for (int i = 0; i < newItemIDs.Length; i++)
                    {
                        string itemID = newItemIDs[i];
                        string itemIndex = "0";
                        try { itemIndex = newItemIndexs[i]; }
                        catch { }
                        linkItem.UpdateOrderIndex(int.Parse(itemID), int.Parse(itemIndex));
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion


        #region [ 查询 ]

        /// <summary>
        /// Does not query directly: it builds a query string from the current selections and
        /// redirects, so Page_Load applies the filters on a fresh GET. Text equal to
        /// keywords_ToolTip counts as no keyword, and pagesize is carried over when present.
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            string categoryID = ddlCategories.SelectedValue;
            string status = ddlStatus.SelectedValue;
            string reqkeywords = (txtKeyWords.Text.Trim() == this.keywords_ToolTip) ? "" : txtKeyWords.Text.Trim();

            string url = "categoryID=" + categoryID + "&status=" + status + "&keywords=" + Server.UrlEncode(reqkeywords) + "&issearch=1";
            string pagesize = Request.QueryString["pagesize"];
            if (!string.IsNullOrEmpty(pagesize)) { url += "&pagesize=" + pagesize; }
            // With endResponse set to true, the page stops here and nothing after the redirect
            // runs.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }

        #endregion


        #region [ 链接分类查询事件 ]

        /// <summary>
        /// Changing either dropdown searches at once, using all the current selections.
        /// </summary>
        protected void ddlCategories_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        #endregion


        #region [ 状态查询事件 ]

        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        #endregion


        #region [ LoadCategories ]

        public void LoadCategories()
        {
            FriendlinkCategory linkItemType = new FriendlinkCategory();
            DataTable dt = linkItemType.GetDataList("", "Category_ID ASC");
            ddlCategories.DataSource = dt;
            ddlCategories.DataTextField = "Category_Name";
            ddlCategories.DataValueField = "Category_ID";
            ddlCategories.DataBind();
            // The empty-valued first entry stands for all categories, because Page_Load adds no
            // category filter for an empty value.
            ddlCategories.Items.Insert(0, new ListItem("链接分类", ""));

        }

        #endregion


        #region [ LoadStatusItems ]

        public void LoadStatusItems()
        {
            // The empty-valued first entry means no status filter; each status value then follows
            // with its display text.
            ddlStatus.Items.Add(new ListItem("链接项状态", ""));
            List<string> list = PRINENOR.Modules.Portal.Core.Enums.Friendlink.Status.GetList();
            foreach (string s in list)
            {
                ListItem li = new ListItem(PRINENOR.Modules.Portal.Core.Enums.Friendlink.Converter.StatusConverter.Convert_Value_ToText(s, false), s);
                ddlStatus.Items.Add(li);
            }
        }

        #endregion

        /// <summary>
        /// Hands the base paging class the repeater it binds and renders.
        /// </summary>
        protected override Repeater RpMainData { get { return rpMain; } }
    }
}
