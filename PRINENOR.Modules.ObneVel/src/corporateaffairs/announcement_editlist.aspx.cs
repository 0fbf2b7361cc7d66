/*
 * Lists one shop's internal-notice announcements with paging, search and status actions. On first
 * load, Page_Load builds SqlCondition from the shop code, normal row state, the notice type and
 * the optional keywords and status query values, then stores the total row count in RdCnt. Act
 * later receives named actions: paging actions reload a page of rows into myRepeater, and Del,
 * Release and StopRelease change records. Search controls do not query directly; they redirect
 * back to this page with query-string values, so the filter is always rebuilt in Page_Load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.corporateaffairs
{
    public partial class announcement_editlist : WebBase.BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One business object per page instance serves the count, list, entity lookup, delete and
        /// status updates below.
        /// </summary>
        Core.Business.CorporateAffairs.Announcement announcement = new Core.Business.CorporateAffairs.Announcement();

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                LoadStatusItems();
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // The base filter limits rows to this shop, normal row state and the
                // internal-notice type; search clauses are appended after it.
                SqlCondition = "Release_Shop_Code='" + this.ShopCode + "' AND Row_State='" + ((int)Core.Enums.Announcement.RowState.Normal).ToString("d") + "' AND Announcement_Type='" + ((int)Core.Enums.Announcement.AnnoucementType.Neibutongzhi).ToString("d") + "'";
                //搜索关键字
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    // The filtered keyword is placed inside a LIKE pattern, so it matches anywhere
                    // in the title.
                    SqlCondition += " AND TITLE LIKE '%" + keywords + "%'";
                    txtKeyWords.Text = keywords;
                    this.IfSearch = true;
                }
                //搜索查询状态
                int intStatus = context.GetIntFromQueryString("status");
                // A value of -1 is taken to mean no status filter was requested.
                if (intStatus != -1)
                {
                    SqlCondition += " AND Status=" + intStatus;
                    this.IfSearch = true;
                    //将查询条件的状态默认选中
                    try
                    {
                        ddlStatus.ClearSelection();
                        // FindByValue returns null for a status not in the list, and the empty
                        // catch swallows the resulting exception, leaving nothing selected while
                        // the filter still applies.
                        ddlStatus.Items.FindByValue(intStatus.ToString()).Selected = true;
                    }
                    catch { }
                }

                // RdCnt holds the total row count for the built filter, and paging reuses it.
                RdCnt = announcement.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// 载入主表格数据
        /// </summary>
        /// <param name="currPage">当前页码,如果为0 不启用分页功能</param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL Server 2000, RID is cast to int for sorting; other versions sort on RID
                // directly.
                string sortExpression = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable dt = announcement.GetDataList(currPage, this.PageSize, SqlCondition, sortExpression);
                BindDataAndPager(currPage, dt);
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
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    // Only CompletePageTo recounts rows; plain PageTo keeps the earlier RdCnt even
                    // if records changed.
                    RdCnt = announcement.GetDataListCnt(SqlCondition);
                }
                if (!this.LoadMainData(int.Parse(pageIndex)))
                {//数据加载失败
                    // On failure, LoadMainData has already put the error text in result, so it is
                    // returned as is.
                    return;
                }
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
            }
            else
            {
                // customArg is expected as "ids$arg", with comma-separated ids before the '$';
                // without a '$', indexing [1] throws.
                string arg = customArg.Split('$')[1];
                string ids = customArg.Split('$')[0];
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    // Response.End stops the request here, so an empty id list never reaches the
                    // actions.
                    Response.End();
                }
                string[] arrId = ids.Split(',');
                string msg = string.Empty;
                if (actName == "Del")
                {
                    if (arrId.Length > 1)
                    {
                        result = "每次只能选中一项进行删除！";
                    }
                    else
                    {
                        try
                        {
                            string errorInfo = null;
                            // Because of &&, Delete runs only when the record belongs to this
                            // shop; on a mismatch errorInfo stays null and the message is just
                            // "删除失败：".
                            bool ret = announcement.GetEntity(int.Parse(ids)).Release_Shop_Code == this.ShopCode && announcement.Delete(int.Parse(ids), out errorInfo);
                            if (!ret)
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
                    }
                }
                else if (actName == "Release")
                {
                    int successCount = 0, failCount = 0;
                    string employee_ID = base.EmployeeID;
                    string employee_Name = base.EmployeeName;
                    // One timestamp is shared by every record updated in this batch.
                    DateTime release_Date = DateTime.Now;

                    // Each id counts once: an unparsable id, another shop's record or a failed
                    // update all add to failCount. For example, "3,7,x" with 3 updated and 7 from
                    // another shop gives 3 selected, 1 succeeded, 2 failed.
                    foreach (string id in arrId)
                    {
                        try
                        {
                            if (announcement.GetEntity(int.Parse(id)).Release_Shop_Code != this.ShopCode || !announcement.UpdateStatus(id, ((int)Core.Enums.Announcement.Status.Released).ToString("d"), employee_ID, employee_Name, release_Date))
                            {
                                failCount++;
                                continue;
                            }
                            successCount++;
                        }
                        catch (Exception)
                        {
                            failCount++;
                        }
                    }
                    result = "操作完毕！共选中 " + arrId.Length + " 条记录，更新成功 " + successCount + " 条，失败 " + failCount + " 条！";
                }
                else if (actName == "StopRelease")
                {
                    int successCount = 0, failCount = 0;
                    string employee_ID = base.EmployeeID;
                    string employee_Name = base.EmployeeName;
                    DateTime release_Date = DateTime.Now;

                    // Same counting as Release, but sets the stop-released status.
                    foreach (string id in arrId)
                    {
                        try
                        {
                            if (announcement.GetEntity(int.Parse(id)).Release_Shop_Code != this.ShopCode || !announcement.UpdateStatus(id, ((int)Core.Enums.Announcement.Status.StopReleased).ToString("d"), employee_ID, employee_Name, release_Date))
                            {
                                failCount++;
                                continue;
                            }
                            successCount++;
                        }
                        catch (Exception)
                        {
                            failCount++;
                        }
                    }
                    result = "操作完毕！共选中 " + arrId.Length + " 条记录，更新成功 " + successCount + " 条，失败 " + failCount + " 条！";
                }
            }//actName不是PageTo或CompletePageTo
        }

        #region 搜索
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string status = ddlStatus.SelectedValue;
            // Placeholder tooltip text in the box is treated as no keyword.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            // The redirect carries the filter in the query string, and the existing pagesize value
            // is kept when present.
            string query = "status=" + status + "&keywords=" + Server.UrlEncode(keywords) + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"])) query += "&pagesize=" + Request.QueryString["pagesize"];
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + query, true);
        }

        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the status reruns the search redirect immediately.
            btnSearch_Click(sender, e);
        }
        #endregion

        #region 绑定查询条件的下拉选项
        /// <summary>
        /// 绑定下拉列表
        /// </summary>
        public void LoadStatusItems()
        {
            // The first item has an empty value and acts as the unfiltered choice.
            ddlStatus.Items.Add(new ListItem("公告状态", ""));

            Array values = Enum.GetValues(typeof(Core.Enums.Announcement.Status));
            foreach (int val in values)
            {
                // Each enum value becomes an item whose value is its integer text, matching the
                // status number Page_Load reads back.
                ListItem item = new ListItem(AnnouncementConverter.StatusConverter.Convert_Value_ToText(val.ToString()), val.ToString());
                ddlStatus.Items.Add(item);
            }
        }
        #endregion

        /// <summary>
        /// Gives the base class the repeater that paging renders into.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }
    }
}
