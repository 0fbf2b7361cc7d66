/*
 * Lists this shop's announcements of type '2', pages them through client callbacks, and runs
 * delete, release and stop-release on the selected rows. On first load, Page_Load builds
 * SqlCondition from the shop, the row state and the keywords and status query parameters, then
 * stores the total in RdCnt; both are kept in ViewState for later callbacks. The client then
 * reaches Act through the base callback handler. PageTo and CompletePageTo bind one page and put
 * the rendered repeater HTML in result, while the other actions put a message in result. A search
 * redirects with the filters in the query string, so each search starts a new first load.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using PRINENOR.Modules.ObneVel.Core.Business.CorporateAffairs;
using PRINENOR.Modules.ObneVel.Core.Enums;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Announcement = PRINENOR.Modules.ObneVel.Core.Business.CorporateAffairs.Announcement;
namespace PRINENOR.Modules.ObneVel.activity
{
    public partial class announcement_editlist : PRINENOR.Modules.ObneVel.WebBase.BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Shared by Page_Load, LoadMainData and Act for counting, reading and updating
        /// announcement records.
        /// </summary>
        Announcement announcement = new Announcement();

        #region page_load
        private void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                LoadStatusItems();//加载状态下拉框
                
                // Writes the "page" query number, or 1 when it is absent, into hfCurrPage.
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // Base filter: only rows released by the current shop, with normal row state and
                // announcement type '2'.
                SqlCondition = " Release_Shop_Code='" + ShopCode + "' AND Row_State='" + PRINENOR.Modules.ObneVel.Core.Enums.Announcement.RowState.Normal.ToString("d") + "' AND Announcement_Type='2'";
                string keywords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);

                if (!string.IsNullOrEmpty(keywords))
                {
                    // Single quotes are doubled to keep the keyword inside its literal, and the N
                    // prefix makes it a Unicode literal so non-ASCII titles can match.
                    SqlCondition = SqlCondition + " AND TITLE LIKE N'%" + keywords.Replace("'", "''") + "%'";
                    txtKeyWords.Text = keywords;
                    IfSearch = true;
                }

                int status = context.GetIntFromQueryString("status");
                if (status != -1)
                {
                    // status is an int, so it goes into the SQL unquoted; -1 means the parameter
                    // is absent and no status filter is added.
                    SqlCondition = SqlCondition + " AND Status=" + status.ToString();
                    IfSearch = true;
                    // FindByValue returns null for an unknown value, so the empty catch absorbs
                    // the exception and the SQL filter still applies.
                    try
                    {
                        ddlStatus.ClearSelection();
                        ddlStatus.Items.FindByValue(status.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }
                // Counted once on first load; later paging reuses this total until a
                // CompletePageTo recounts.
                RdCnt = announcement.GetDataListCnt(SqlCondition);
            }
        }

        #endregion

        #region 重写方法：LoadMainData
        /// <summary>
        /// 加载主体方法
        /// </summary>
        /// <param name="currPage">当前页码</param>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL Server 2000 the cast sorts RID numerically, so 10 comes before 9 in
                // descending order rather than after it as text.
                string order = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable dt = announcement.GetDataList(currPage, PageSize, SqlCondition, order);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // The message goes into result, and the false return makes Act stop without
                // replacing it with repeater HTML.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 自定义操作方法：Act
        /// <summary>
        /// 自定义操作方法
        /// </summary>
        /// <param name="actName">操作名称</param>
        /// <param name="customArg">操作时需要传递的参数</param>
        /// <param name="pageIndex">在操作之前绑定的页码</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region PageTo（跳页）或 CompletePageTo（完整的跳页）
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    // Recounting lets the pager reflect rows added or removed since the first
                    // load; a plain PageTo keeps the stored total.
                    RdCnt = announcement.GetDataListCnt(SqlCondition);
                }

                // Int32.Parse throws if pageIndex is not numeric.
                if (!LoadMainData(Int32.Parse(pageIndex)))
                {
                    return;
                }
                // GetCallbackResult sends this rendered repeater HTML back to the client.
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);//成功
                return;
            }
            #endregion

            // Only the part before '$' is used, for example "12,15$x" gives "12,15"; without a '$'
            // the whole argument is taken.
            string keys = customArg.Split('$')[0];

            if (keys.Length == 0)//客户端js验证失败
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                // Response.End aborts the request, so an empty id list never reaches the split
                // below.
                Response.End();
            }
            string[] ids = keys.Split(',');

            #region Del（删除）
            if (actName == "Del")
            {
                // Delete takes exactly one id, so "3,7" is refused before any record is touched.
                if (ids.Length > 1)//多选
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }

                //单项删除
                try
                {
                    string sqlError = null;
                    // A record from another shop is refused with the same message as a missing
                    // one; Int32.Parse(keys) works here because only one id remains.
                    if (announcement.GetEntity(Int32.Parse(keys)).Release_Shop_Code != ShopCode)
                    {
                        result = "删除失败：该记录不存在或已经删除!";
                    }
                    else if (!announcement.Delete(Int32.Parse(keys), out sqlError))
                    {
                        result = "删除失败：" + sqlError;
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
            }
            #endregion

            #region Release（发布）

            else if (actName == "Release")
            {
                // Each id is handled on its own: another shop's record, a false UpdateStatus or an
                // exception counts as a failure, and the loop goes on; ids "4,5,6" with 5 from
                // another shop gives 2 succeeded and 1 failed.
                int enableCount = 0;
                int disableCount = 0;


                string releaser = EmployeeID;
                string release_Name = EmployeeName;
                // Taken once, so every row in this batch gets the same release time.
                DateTime release_Date = DateTime.Now;


                foreach (string keyID in ids)
                {
                    try
                    {
                        if (announcement.GetEntity(Int32.Parse(keyID)).Release_Shop_Code != ShopCode || !announcement.UpdateStatus(keyID, PRINENOR.Modules.ObneVel.Core.Enums.Announcement.Status.Released.ToString("d"), releaser, release_Name, release_Date))
                        {
                            disableCount = disableCount + 1;
                        }
                        else
                        {
                            enableCount = enableCount + 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        disableCount = disableCount + 1;
                    }
                }
                result = "操作完毕！共选中 " + ids.Length + " 条记录，更新成功 " + enableCount + " 条，失败 " + disableCount + " 条！";
            }
            #endregion

            #region Stop（停止发布）

            else if (actName == "StopRelease")
            {
                int enableCount = 0;
                int disableCount = 0;

                string releaser = EmployeeID;
                string release_Name = EmployeeName;
                DateTime release_Date = DateTime.Now;

                foreach (string keyID in ids)
                {
                    try
                    {
                        // Same per-id rules as Release, but the status set is StopReleased, and
                        // the employee and time are still passed.
                        if (announcement.GetEntity(Int32.Parse(keyID)).Release_Shop_Code != ShopCode || !announcement.UpdateStatus(keyID, PRINENOR.Modules.ObneVel.Core.Enums.Announcement.Status.StopReleased.ToString("d"), releaser, release_Name, release_Date))
                        {
                            disableCount = disableCount + 1;
                        }
                        else
                        {
                            enableCount = enableCount + 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        disableCount = disableCount + 1;
                    }
                }
                result = "操作完毕！共选中 " + ids.Length + " 条记录，更新成功 " + enableCount + " 条，失败 " + disableCount + " 条！";
            }
            #endregion
        } 
        #endregion

        #region 按钮事件处理
        public void btnSearch_Click(Object sender, EventArgs e)
        {
            string status = ddlStatus.SelectedValue;
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();

            // The filters travel in a GET query, so Page_Load rebuilds SqlCondition from them;
            // pagesize is carried over below so the page size survives the redirect.
            string url = "status=" + status + "&keywords=" + Server.UrlEncode(keywords) + "&issearch=1";

            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            { url = url + "&pagesize=" + Request.QueryString["pagesize"]; }

            // Passing true ends the current response after the redirect.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        } 

        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A status change runs the same redirect as the search button.
            btnSearch_Click(sender, e);
        }
        #endregion

        #region 常规方法
        public void LoadStatusItems()
        {
            // The first item has an empty value and stands for all statuses.
            ddlStatus.Items.Add(new ListItem("公告状态", ""));
            System.Array values = System.Enum.GetValues(typeof(PRINENOR.Modules.ObneVel.Core.Enums.Announcement.Status));
            // The enum values are iterated as ints; each item's value is the number and its text
            // comes from StatusConverter.
            foreach (int val in values)
            {
                ListItem tempItem = new System.Web.UI.WebControls.ListItem(AnnouncementConverter.StatusConverter.Convert_Value_ToText(val.ToString()), val.ToString());
                ddlStatus.Items.Add(tempItem);
            }
        }

        #endregion

        #region 必须重写的属性
        /// <summary>
        /// Supplies myRepeater so the base BindData binds to it instead of the null default.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        { get { return myRepeater; } }
        #endregion
    }
}
