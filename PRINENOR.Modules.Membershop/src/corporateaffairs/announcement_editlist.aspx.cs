/*
 * Manages the current shop's internal announcements: listing, searching, deleting, releasing and
 * closing. On the first request Page_Load builds SqlCondition from the shop, the Normal row state,
 * the announcement type, and optional keywords and status from the query string, then stores the
 * total count. Later AJAX calls arrive at Act. Act either reloads a page of rows and renders the
 * repeater into result, or runs Del, Release or Close on the chosen ids after checking each record
 * belongs to this shop. Searching redirects back to this page with a new query string, so
 * Page_Load rebuilds the filter.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.CorporateAffairs;

using static PRINENOR.Modules.Membershop.Core.Enums.AnnouncementConverter;
using static PRINENOR.Modules.Membershop.Core.Enums.Announcement;
namespace PRINENOR.Modules.Membershop.corporateaffairs
{
    /// <summary>
    /// announcement_editlist 的摘要说明
    /// </summary>
    public partial class announcement_editlist : PRINENOR.Modules.Membershop.WebBase.BasePage_EditList_Pager_NoFresh
    {
        #region 自定义变量
        /// <summary>
        /// A single business object serves every handler: counting, paging, loading entities,
        /// deleting and updating status.
        /// </summary>
        Core.Business.CorporateAffairs.Announcement announcement = new Core.Business.CorporateAffairs.Announcement();
        #endregion

        #region 页面加载事件
        private void Page_Load(object sender, System.EventArgs e)
        {
            // The filter is built only on the initial request. A search comes back here as a
            // redirect with a fresh query string.
            if (!Page.IsPostBack)
            {
                LoadStatusItems();

                SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = false;
                SqlCondition = "Release_Shop_Code='" + this.ShopCode + "' AND Row_State='" + ((int)RowState.Normal).ToString("d") + "' AND Announcement_Type='" + ((int)AnnoucementType.Neibutongzhi).ToString("d") + "'";

                // Keywords pass through SecurityHelper before going into the LIKE pattern, which
                // matches titles containing them anywhere. Missing or empty keywords leave the
                // title unfiltered.
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    SqlCondition += " AND TITLE LIKE '%" + keywords + "%'";
                    txtKeyWords.Text = keywords;
                    this.IfSearch = true;
                }
                // A return of -1 means no status filter. Otherwise the integer is appended without
                // quotes.
                int status = context.GetIntFromQueryString("status");
                if (status != -1)
                {
                    SqlCondition += " AND Status=" + status;
                    this.IfSearch = true;
                    // If the status is not in the dropdown, FindByValue returns null and setting
                    // Selected throws. The exception is swallowed, and the status filter stays
                    // applied.
                    try
                    {
                        ddlStatus.ClearSelection();
                        ddlStatus.Items.FindByValue(status.ToString()).Selected = true;
                    }
                    catch { }
                }

                // The total row count drives the pager.
                this.RdCnt = announcement.GetDataListCnt(SqlCondition);
            }
        }
        #endregion

        #region 执行一个异步刷新请求后重新加载主列表数据
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On a SQL2000 configuration RID is cast to int, so the descending sort is
                // numeric.
                string sortExp = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable dt = announcement.GetDataList(currPage, PageSize, this.SqlCondition, sortExp);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // The message is left in result and false is returned, so Act stops before
                // rendering.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 执行一个显式的AJAX请求
        /// <summary>
        /// PageTo reloads a page using the stored count. CompletePageTo recounts first, so the
        /// pager reflects rows added or removed since. Any other action expects customArg in the
        /// form "ids$rid", with ids separated by commas.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    this.RdCnt = announcement.GetDataListCnt(SqlCondition);
                }

                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                // The bound repeater is rendered to HTML and returned as the response text.
                PRINENOR.Utils.Control ctl = new PRINENOR.Utils.Control();
                result = ctl.RenderControl(this.rpMain);
            }
            else
            {
                string[] customArgs = customArg.Split('$');
                string rid = customArgs[1];
                string ids = customArgs[0];
                if (ids.Length == 0)
                {
                    // An empty id list is answered with an "ERROR|"-prefixed message and the
                    // response ends.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }

                string[] idArr = ids.Split(',');
                string errorInfo = string.Empty;

                //执行删除
                if (actName == "Del")
                {
                    //批量进行删除
                    if (idArr.Length > 1)
                    {
                        // Delete takes exactly one id. For example, "3,7" splits into two ids and
                        // the whole request is rejected.
                        result = "每次只能选中一项进行删除！";
                        return;
                    }
                    else
                    {
                        try
                        {
                            string errorinfo = null;
                            // A record from another shop gets the same message as a missing one.
                            if (announcement.GetEntity(int.Parse(ids)).Release_Shop_Code != this.ShopCode)
                            {
                                result = "删除失败：该记录不存在或已经删除!";
                                return;
                            }
                            if (!announcement.Delete(int.Parse(ids), out errorinfo))
                            {
                                result = "删除失败：" + errorinfo;
                                return;
                            }
                            else
                            {
                                result = "删除成功！";
                                return;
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
                    // Each id is handled on its own. A record of another shop, a false
                    // UpdateStatus or any exception counts as a failure, and the loop carries on.
                    // The whole batch shares one operator and one timestamp.
                    int successCount = 0;
                    int failCount = 0;
                    string releaseOperatorCode = this.EmployeeID;
                    string releaseOperatorName = this.EmployeeName;
                    DateTime releaseDate = System.DateTime.Now;
                    foreach (string id in idArr)
                    {
                        try
                        {
                            if (announcement.GetEntity(int.Parse(id)).Release_Shop_Code != this.ShopCode || !announcement.UpdateStatus(id, ((int)Status.Released).ToString("d"), releaseOperatorCode, releaseOperatorName, releaseDate))
                            {
                                failCount = failCount + 1;
                            }
                            else
                            {
                                successCount = successCount + 1;
                            }
                        }
                        catch (Exception)
                        {
                            failCount = failCount + 1;
                        }
                    }
                    // Example: 3 ids selected with 1 failure gives 3 selected, 2 updated, 1
                    // failed.
                    result = "操作完毕！共选中 " + idArr.Length.ToString() + " 条记录，更新成功 " + successCount.ToString() + " 条，失败 " + failCount.ToString() + " 条！";
                }
                else if (actName == "Close")
                {
                    // Same per-id counting as Release, but the status is set to Closed.
                    int successCount = 0;
                    int failCount = 0;
                    string releaseOperatorCode = this.EmployeeID;
                    string releaseOperatorName = this.EmployeeName;
                    DateTime releaseDate = System.DateTime.Now;
                    foreach (string id in idArr)
                    {
                        try
                        {
                            if (announcement.GetEntity(int.Parse(id)).Release_Shop_Code != this.ShopCode || !announcement.UpdateStatus(id, ((int)Status.Closed).ToString("d"), releaseOperatorCode, releaseOperatorName, releaseDate))
                            {
                                failCount = failCount + 1;
                            }
                            else
                            {
                                successCount = successCount + 1;
                            }
                        }
                        catch (Exception)
                        {
                            failCount = failCount + 1;
                        }
                    }
                    result = "操作完毕！共选中 " + idArr.Length.ToString() + " 条记录，更新成功 " + successCount.ToString() + " 条，失败 " + failCount.ToString() + " 条！";
                }
            }
        }
        #endregion

        #region 搜索
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string status = ddlStatus.SelectedValue;
            // Text equal to the tooltip placeholder counts as no keywords.
            string tmpKeywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            //Redirect
            string query = "status=" + status + "&keywords=" + Server.UrlEncode(tmpKeywords) + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                query += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Redirecting to the same path sends the new filter through Page_Load's first-request
            // branch.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + query);
        }

        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the dropdown runs the same search redirect.
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 加载状态值
        /// </summary>
        public void LoadStatusItems()
        {
            // The leading item has an empty value and acts as the "any status" placeholder.
            ddlStatus.Items.Add(new ListItem("公告状态", ""));
            // Each Status enum value becomes an item. Its text comes from the converter, and its
            // value is the integer text that the status query parameter carries.
            Array itemValues = Enum.GetValues(typeof(PRINENOR.Modules.Membershop.Core.Enums.Announcement.Status));

            ListItem item;
            foreach (int itemValue in itemValues)
            {
                item = new ListItem();
                item.Text = PRINENOR.Modules.Membershop.Core.Enums.AnnouncementConverter.StatusConverter.Convert_Value_ToText(itemValue.ToString());
                item.Value = itemValue.ToString();
                ddlStatus.Items.Add(item);
            }
        }

        
        #endregion

        #region 绑定数据
        /// <summary>
        /// Exposes the list repeater to the base page.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return rpMain;
            }
        }
        #endregion
    }
}
