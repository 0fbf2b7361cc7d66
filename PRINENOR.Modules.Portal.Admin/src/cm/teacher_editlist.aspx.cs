/*
 * Lists teacher records with paging, filtering and batch delete or status changes. On first load
 * it fills the category and status drop-downs, builds SqlCondition from the keywords, categoryID
 * and status query-string values, and stores the total count in RdCnt. Act handles the named
 * paging and batch commands, and LoadMainData fetches one page and binds it to rpMain through
 * BindDataAndPager. Searching never filters in place: the search button and both drop-down
 * handlers redirect to this page with the choices in the query string, so the filter is always
 * rebuilt from the URL.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using System.Data;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Portal.WebBase;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class teacher_editlist : BasePage_EditList_Pager_NoFresh
    {
        #region 页面对象

        /// <summary>
        /// One business object serves the listing, counting, deleting and status updates for the
        /// whole request.
        /// </summary>
        private Core.Business.CM.Teacher teacher = new Core.Business.CM.Teacher();

        #endregion

        #region 加载数据

        //自定义方法,获取主要数据列表
        private bool LoadMainData(int currPage)
        {
            try
            {
                // Sorts newest-first by RID. When the configured database version is SQL2000, the
                // column is cast to int first so that it sorts numerically.
                string sortExpression = FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                // Returns only page currPage, PageSize rows long, of the records matching
                // SqlCondition.
                DataTable dt = teacher.GetDataList(currPage, PageSize, SqlCondition, sortExpression);

                this.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception e)
            {
                // On failure the message goes into result and false is returned, so Act returns
                // without rendering the repeater.
                this.result = "绑定数据时发生异常：" + e.Message;
                return false;
            }
        }

        /// <summary>
        /// Gives the base pager class the repeater it binds rows into.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }

        #endregion

        //------以下为自定义的WEB窗体processRequest
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                this.LoadCategories();
                this.LoadStatusItems();

                base.SaveCurrentPageIndex(hfCurrPage);
                this.IfSearch = false;
                // "1>0" is an always-true seed, so every optional filter can be appended as " AND
                // ...". For example, keywords "li" and status "2" give "1>0 AND Teacher_Name LIKE
                // '%li%' AND Status='2'".
                this.SqlCondition = "1>0";
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    // Single quotes are doubled before the keywords go inside the quoted LIKE
                    // pattern. The text box is refilled so the search stays visible.
                    SqlCondition = SqlCondition + " AND Teacher_Name LIKE '%" + keywords.Replace("'", "''") + "%'";
                    this.txtKeyWords.Text = keywords;
                    this.IfSearch = true;
                }

                string categoryID = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("categoryID"));
                if (!string.IsNullOrEmpty(categoryID))
                {
                    SqlCondition = SqlCondition + " AND Category_ID='" + categoryID.ToString().Replace("'", "''") + "'";
                    this.IfSearch = true;
                    try
                    {
                        this.ddlCategories.ClearSelection();
                        // FindByValue returns null for a value not in the list, and the empty
                        // catch swallows the resulting exception. In that case nothing is
                        // selected, but the filter still applies.
                        this.ddlCategories.Items.FindByValue(categoryID.ToString()).Selected = true;
                    }
                    catch { }
                }

                string status = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("status"));
                if (!string.IsNullOrEmpty(status))
                {
                    SqlCondition = SqlCondition + " AND Status='" + status.ToString().Replace("'", "''") + "'";
                    this.IfSearch = true;

                    try
                    {
                        this.ddlStatus.ClearSelection();
                        // Same as for categories: an unknown status value leaves the list
                        // unselected while the filter still applies.
                        this.ddlStatus.Items.FindByValue(status.ToString()).Selected = true;
                    }
                    catch { }
                }

                // The count is computed once on the first load. Later paging keeps this RdCnt
                // unless a CompletePageTo command recounts it.
                RdCnt = teacher.GetDataListCnt(SqlCondition);
            }

        }

        //------以下自定义几个函数或过程(Function或Sub)
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region PageTo || CompletePageTo

            // PageTo loads the requested page. CompletePageTo first refreshes RdCnt so the pager
            // reflects the current total. In both cases result receives the repeater's rendered
            // HTML.
            if (actName == "PageTo" || actName == "CompletePageTo")//翻页的逻辑代码要与项目一致
            {
                if (actName == "CompletePageTo")
                {
                    RdCnt = teacher.GetDataListCnt(SqlCondition);
                }
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }

            #endregion PageTo || CompletePageTo

            //准备要操作的数据
            string primaryKeys = customArg.Split('$')[0];
            // The part of customArg before the first '$' is a comma-separated key list. For
            // example, "12,15$x" yields the keys "12" and "15".
            string[] primaryKeyArray = primaryKeys.Split(',');
            // An empty key list writes an "ERROR|" reply and ends the response, so no batch action
            // runs.
            if (primaryKeys.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            #region 如果是删除

            // Each key is deleted separately. A false return or any exception counts as one
            // failure, including a key that is not an integer. One bad record therefore never
            // stops the rest, and success plus failure always equals the number of selected keys.
            if (actName == "Del")
            {
                int successCnt = 0;
                int failCnt = 0;
                string empID = this.EmployeeID;
                string empName = this.EmployeeName;
                DateTime dtime = DateTime.Now;
                string errorInfo = null;
                foreach (string primaryKey in primaryKeyArray)
                {
                    try
                    {
                        if (!teacher.Delete(int.Parse(primaryKey), ref errorInfo))
                        {
                            failCnt = failCnt + 1;
                        }
                        else
                        {
                            successCnt = successCnt + 1;
                        }
                    }
                    catch (Exception)
                    {
                        failCnt = failCnt + 1;
                    }
                }
                // For example, 3 selected keys with one failed delete report 3 selected, 2
                // succeeded and 1 failed.
                result = "操作完毕！共选中 " + primaryKeyArray.Length.ToString() + " 条记录，删除成功 " + successCnt.ToString() + " 条，失败 " + failCnt.ToString() + " 条！";

                return;
            }
            #endregion

            #region 如果是发布
            else if (actName == "Release")
            {
                int successCnt = 0;
                int failCnt = 0;
                string empID = this.EmployeeID;
                string empName = this.EmployeeName;
                DateTime dtime = DateTime.Now;
                foreach (string primaryKey in primaryKeyArray)
                {
                    try
                    {
                        // Sets status "2" on each key, which is passed as a string, unlike Delete,
                        // which parses it to int. Failures are counted the same way as for delete.
                        if (!teacher.UpdateStatus(primaryKey, "2"))
                        {
                            failCnt = failCnt + 1;
                        }
                        else
                        {
                            successCnt = successCnt + 1;
                        }
                    }
                    catch (Exception)
                    {
                        failCnt = failCnt + 1;
                    }
                }
                result = "操作完毕！共选中 " + primaryKeyArray.Length.ToString() + " 条记录，更新成功 " + successCnt.ToString() + " 条，失败 " + failCnt.ToString() + " 条！";
                return;
            }
            #endregion

            #region 如果是关闭
            else if (actName == "Close")
            {
                int successCnt = 0;
                int failCnt = 0;
                string empID = this.EmployeeID;
                string empName = this.EmployeeName;
                DateTime dtime = DateTime.Now;
                foreach (string primaryKey in primaryKeyArray)
                {
                    try
                    {
                        // The same loop as Release, but it sets status "3".
                        if (!teacher.UpdateStatus(primaryKey, "3"))
                        {
                            failCnt = failCnt + 1;
                        }
                        else
                        {
                            successCnt = successCnt + 1;
                        }
                    }
                    catch (Exception)
                    {
                        failCnt = failCnt + 1;
                    }
                }
                result = "操作完毕！共选中 " + primaryKeyArray.Length.ToString() + " 条记录，更新成功 " + successCnt.ToString() + " 条，失败 " + failCnt.ToString() + " 条！";
                return;
            }
            #endregion

        }

        //搜索按钮
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string selCategoryID = this.ddlCategories.SelectedValue;
            string selStatus = this.ddlStatus.SelectedValue;
            // Text equal to keywords_ToolTip counts as empty, so a box showing only its hint adds
            // no keyword filter.
            string keywords = (this.txtKeyWords.Text.Trim() == keywords_ToolTip) ? "" : this.txtKeyWords.Text.Trim();

            // Carries every choice, plus pagesize when it is present, in the query string, because
            // Page_Load rebuilds the filter only from the URL.
            string queryString = ("categoryID=" + selCategoryID + "&status=" + selStatus + "&keywords=" + Server.UrlEncode(keywords) + "&issearch=1");
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
                queryString += "&pagesize=" + Request.QueryString["pagesize"];
            // Passing true ends the current request, so the redirected page runs its first-load
            // branch with the new query string.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }

        protected void ddlCategories_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the category reuses the search path, so the filter combines it with the
            // current status and keywords.
            btnSearch_Click(sender, e);
        }

        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        #region 下拉菜单数据绑定

        //绑定下拉菜单的方法
        public void LoadCategories()
        {
            Core.Business.CM.TeacherCategory categoryBll = new Core.Business.CM.TeacherCategory();
            DataTable dt = categoryBll.GetDataList("", "Category_ID ASC");
            this.ddlCategories.DataSource = dt;
            this.ddlCategories.DataTextField = "Category_Name";
            this.ddlCategories.DataValueField = "Category_ID";
            this.ddlCategories.DataBind();
            // The blank-valued first item stands for no category: an empty categoryID adds no
            // filter.
            this.ddlCategories.Items.Insert(0, new ListItem("技师/教师分类", ""));
        }
        //绑定下拉菜单的方法
        public void LoadStatusItems()
        {
            // The blank-valued first item means no status filter, just like the category list.
            this.ddlStatus.Items.Add(new ListItem("状态", ""));
            List<string> list = PRINENOR.Modules.Portal.Core.Enums.Teacher.Status.GetList();
            foreach (string data in list)
            {
                // Shows the converter's text for each status while keeping the raw status code as
                // the item value, which is what the status filter and query string use.
                ListItem item =
                    new ListItem(Core.Enums.Teacher.Converter.StatusConverter.Convert_Value_ToText(data, false), data);
                ddlStatus.Items.Add(item);
            }
        }
        #endregion

    }
}
