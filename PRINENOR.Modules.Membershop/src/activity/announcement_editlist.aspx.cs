/*
 * Lists the current shop's member notices with paging, keyword and status search, and handles
 * delete, release and close actions. On first load Page_Load builds SqlCondition, OrderBy and the
 * total count RdCnt that the paging base page works from. Later paging and action requests reach
 * Act, which reloads rows through LoadMainData and renders rpMain into result. Searching redirects
 * back to the page with a query string, so the filter is always rebuilt in Page_Load. Delete,
 * release and close only change a record when its Release_Shop_Code equals ShopCode.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using PRINENOR.Utils;
using PRINENOR.FX.Core;
using Models = PRINENOR.Modules.Membershop.Core.Models;
using Business = PRINENOR.Modules.Membershop.Core.Business;
using Enums = PRINENOR.Modules.Membershop.Core.Enums;

namespace PRINENOR.Modules.Membershop.activity
{
    /// <summary>
    /// 公告、通知编辑列表页
    /// </summary>
    public partial class announcement_editlist : PRINENOR.Modules.Membershop.WebBase.BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Shared by Page_Load, LoadMainData and Act for counts, paged lists, single-record reads,
        /// deletes and status updates.
        /// </summary>
        private Business.CorporateAffairs.Announcement announcement = new Business.CorporateAffairs.Announcement();

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // The status list must be filled before the query-string status is selected below,
                // or FindByValue has nothing to match.
                LoadStatusItems();

                #region 加载列表及分页控件

                SaveCurrentPageIndex(this.hfCurrPage);         //保存“当前页索引”

                #region 准备查询主数据所需的3个基本条件：查询条件、排序字段、记录总数

                IfSearch = false;
                // The base filter limits rows to the current shop, normal row state and the
                // member-notice type, with each enum written as its integer text.
                SqlCondition = "Release_Shop_Code='" + ShopCode + "' AND Row_State='" + ((int)Enums.Announcement.RowState.Normal).ToString("d") + "' AND Announcement_Type='" + ((int)Enums.Announcement.AnnoucementType.Huiyuantongzhi).ToString("d") + "'";
                OrderBy = "RID DESC";

                //如果有查询操作，则查询条件需要重新拼接
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                // A keyword adds a title LIKE clause and is put back in the text box so the search
                // stays visible.
                if (!string.IsNullOrEmpty(keywords))
                {
                    SqlCondition += " AND TITLE LIKE '%" + keywords + "%'";
                    txtKeyWords.Text = keywords;
                    IfSearch = true;
                }
                int status = context.GetIntFromQueryString("status");
                // A status of -1 is treated as no status filter.
                if (status != -1)
                {
                    SqlCondition += " AND Status=" + status;
                    IfSearch = true;
                    //初始化 DropDownList
                    try
                    {
                        this.ddlStatus.ClearSelection();
                        // FindByValue returns null for a value not in the list, so Selected
                        // throws; the catch keeps the filter but leaves nothing selected.
                        this.ddlStatus.Items.FindByValue(status.ToString()).Selected = true;
                    }
                    catch { }
                }
                //记录总数
                base.RdCnt = announcement.GetDataListCnt(SqlCondition);

                #endregion

                #endregion

            }
        }

            #region 自定义方法

        /// <summary>
        /// 绑定主数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderby = base.OrderBy;
                // When the configured database is SQL2000, the sort casts RID to int; any other
                // OrderBy is passed through unchanged.
                if (orderby == "RID ASC")
                {
                    orderby = FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (orderby == "RID DESC")
                {
                    orderby = FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }
                DataTable dt = announcement.GetDataList(currPage, PageSize, SqlCondition, orderby);

                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // On failure result carries the message, and the false return makes Act stop
                // before rendering.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region 分支判断-单页跳转

            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // CompletePageTo recounts the rows from the database; PageTo keeps the count
                // already in RdCnt.
                if (actName == "CompletePageTo")
                {
                    #region 记录总数
                    base.RdCnt = announcement.GetDataListCnt(SqlCondition);
                    #endregion
                }
                // int.Parse throws when pageIndex is not numeric.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    //加载数据失败
                    return;
                }
                result = new Utils.Control().RenderControl(rpMain);
                return;
            }

            #endregion

            #region 解析address

            // customArg is expected as the id list, then '$', then a second part; without a '$'
            // this index throws.
            string address = customArg.Split('$')[1];

            #endregion

            string[] ids;
            #region 分支判断-删除

            string ID = customArg.Split('$')[0];        //记录ID
            // An empty id list writes an ERROR| message and ends the response.
            if (ID.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            ids = ID.Split(',');
            if (actName == "Del")
            {
                // Delete accepts exactly one id; two or more are refused.
                if (ids.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }

                #region 删除

                try
                {
                    //执行删除
                    string errorInfo = null;
                    // A record from another shop is reported as missing rather than deleted.
                    if (announcement.GetEntity(int.Parse(ID)).Release_Shop_Code != ShopCode)
                        result = "删除失败：该记录不存在或已经删除!";
                    else if (!announcement.Delete(int.Parse(ID), out errorInfo))
                        result = "删除失败：" + errorInfo;
                    else
                        result = "删除成功！";

                }
                catch (Exception ex)
                {
                    result = "删除失败：" + ex.Message;
                }

                #endregion
            }

            #endregion

            #region 分支判断-发布
            else if (actName == "Release")
            {
                int rightCnt = 0;
                int falseCnt = 0;
                string EmployeeID = this.EmployeeID;
                string EmployeeName = this.EmployeeName;
                DateTime Release_Date = DateTime.Now;

                // Each id is handled on its own, so a failure is counted and the rest still run;
                // with three ids, one of them from another shop, the message reports 2 succeeded
                // and 1 failed.
                foreach (string rid in ids)
                {
                    try
                    {
                        // The && means UpdateStatus only runs when the shop matches; a bad id
                        // makes int.Parse throw, and the catch counts it as a failure.
                        bool isDone = announcement.GetEntity(int.Parse(rid)).Release_Shop_Code == ShopCode && announcement.UpdateStatus(rid, ((int)Enums.Announcement.Status.Released).ToString("d"), EmployeeID, EmployeeName, Release_Date);
                        if (!isDone)
                        {
                            falseCnt += 1;
                            continue;
                        }
                        rightCnt += 1;
                    }
                    catch (Exception)
                    {
                        falseCnt += 1;
                    }
                }
                result = "操作完毕！共选中 " + ids.Length.ToString() + " 条记录，更新成功 " + rightCnt.ToString() + " 条，失败 " + falseCnt.ToString() + " 条！";
            }

            #endregion

            #region 分支判断-关闭
            else if (actName == "Close")
            {
                int rightCnt = 0;
                int falseCnt = 0;
                string EmployeeID = this.EmployeeID;
                string EmployeeName = this.EmployeeName;
                DateTime Release_Date = DateTime.Now;

                foreach (string rid in ids)
                {
                    try
                    {
                        // Same flow as Release but sets the Closed status; the current time is
                        // still passed as the release date.
                        bool isDone = announcement.GetEntity(int.Parse(rid)).Release_Shop_Code == ShopCode && announcement.UpdateStatus(rid, ((int)Enums.Announcement.Status.Closed).ToString("d"), EmployeeID, EmployeeName, Release_Date);
                        if (!isDone)
                        {
                            falseCnt += 1;
                            continue;
                        }
                        rightCnt += 1;
                    }
                    catch (Exception)
                    {
                        falseCnt += 1;
                    }
                }
                result = "操作完毕！共选中 " + ids.Length.ToString() + " 条记录，更新成功 " + rightCnt.ToString() + " 条，失败 " + falseCnt.ToString() + " 条！";
            }

            #endregion
        }

        #endregion

        #region 按钮事件

        /// <summary>
        /// 搜索按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string status = this.ddlStatus.SelectedValue;
            // The text box's tool-tip text counts as no keyword.
            string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            // The keyword is URL-encoded so that Page_Load reads it back intact; an existing
            // pagesize is carried over.
            string queryString = "status=" + status + "&keywords=" + Server.UrlEncode(keywords) + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryString += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Passing true ends the current response, so nothing after the redirect runs.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }
        protected void ddlStatus_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // Changing the status runs the same redirect as the search button.
            this.btnSearch_Click(sender, e);
        }

        #endregion

        #region 其他参数

        /// <summary>
        /// 加载公告状态列表
        /// </summary>
        public void LoadStatusItems()
        {
            // The first item has an empty value and serves as the placeholder.
            this.ddlStatus.Items.Add(new ListItem("公告状态", ""));
            System.Array arrStatus = Enum.GetValues(typeof(Enums.Announcement.Status));
            ListItem li;
            foreach (int status in arrStatus)
            {
                // Each Status member is added with its integer value as text, matching the status
                // value looked up in Page_Load.
                li = new ListItem(Enums.AnnouncementConverter.StatusConverter.Convert_Value_ToText(status.ToString()), status.ToString());
                this.ddlStatus.Items.Add(li);
            }
        }

        /// <summary>
        /// The base page binds and pages through this repeater.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }

        #endregion
    }
}
