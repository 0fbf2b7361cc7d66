/*
 * Lists promotion activities with paging, filtering and row actions for deleting, enabling and
 * disabling them. On the first GET, Page_Load builds SqlCondition from the activityType, status
 * and keywords query-string values and counts the matching rows into RdCnt. After that, Act serves
 * page changes by reloading rpMain with that condition, and it runs Del, Enable and Disable on the
 * ids in customArg. The search button and both drop-downs only redirect with the filter values in
 * the query string, so filtering always goes through Page_Load again. The protected Show* helpers
 * are called from the repeater markup to render per-row notes and action links.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Modules.Shop.Core.Business.Operation.Promotion;
using PRINENOR.Modules.Shop.Core.Models.Operation.Promotion;
using PRINENOR.Modules.Shop.Core.Enums.Activity;

namespace PRINENOR.Modules.Shop.Admin.operation
{
    public partial class promotion_activity_editlist : BasePage_EditList_Pager_NoFresh
    {
        #region Fields

        /// <summary>
        /// 相关BLL类
        /// </summary>
        private Activity activity = new Activity();

        #endregion

        #region Util_Things
        /// <summary>
        /// 加载主体数据，并进行绑定
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // Sorts newest first by Activity_ID; on SQL2000 the column is cast to int before
                // sorting, and on other versions it is sorted as is.
                string order = DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(Activity_ID as int) DESC" : "Activity_ID DESC";  //排序方式
                // SqlCondition is the filter string that Page_Load built, so paging keeps the
                // current search.
                DataTable dataTable = activity.GetDataList(currPage, PageSize, SqlCondition, order);
                BindDataAndPager(currPage, dataTable);
                return true;
            }
            catch (Exception ex)
            {
                // On failure the exception text is put in result and false is returned, so Act
                // skips rendering the repeater.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// action处理
        /// 处理页面后台相应方法及执行结果
        /// </summary>
        /// <param name="actName">要执行的后台方法名称</param>
        /// <param name="customArg">包含需处理的记录编号</param>
        /// <param name="pageIndex">当前页面页码</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //单纯切页
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                //总页面刷新
                if (actName == "CompletePageTo")
                {
                    //总记录条数
                    RdCnt = activity.GetDataListCnt(SqlCondition);
                }

                // CompletePageTo also recounts RdCnt before loading, so the pager reflects rows
                // added or removed since the first load; PageTo reuses the stored count.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                // The rebound repeater is rendered to an HTML string and returned through result.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }

            //********操作具体进行(删除/启用/禁用)**********
            string ids = customArg.Split(new char[] { '$' })[1];
            // customArg must contain a '$'; the id list used by every action below is the part
            // before it, comma-separated, for example "5,8,12$…" gives ids 5, 8 and 12.
            string ids_Enable_Disable = customArg.Split(new char[] { '$' })[0];
            // An empty id list writes an ERROR response and ends the request before any action
            // runs.
            if (ids_Enable_Disable.Length == 0)  //此处之后ids同ids_Enable_Disable
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] idsArry = ids_Enable_Disable.Split(new char[] { ',' });
            string resultInfo = string.Empty;
            if (actName == "Del")
            {
                #region *********************删除*********************
                // Delete takes exactly one id; selecting several returns a message and deletes
                // nothing.
                if (idsArry.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }
                try
                {
                    string errorInfo = null;

                    // The single id must be numeric; a parse failure lands in the catch below and
                    // is reported as a delete failure.
                    if (!activity.Delete(int.Parse(ids_Enable_Disable), ref errorInfo))
                    {
                        result = "删除失败：" + errorInfo;
                        return;
                    }

                    result = "删除成功！";
                }
                catch (Exception ex)
                {
                    result = "删除失败：" + ex.Message;
                }
                #endregion
            }
            #region 批量启用
            else if (actName == "Enable")
            {
                int successCount = 0;
                int failCount = 0;

                String employeeID = EmployeeID;
                String employeeName = EmployeeName;
                DateTime currTime = DateTime.Now;

                // Each id is updated on its own, so one failure or exception does not stop the
                // rest; for example, with 3 ids where one throws, the message reports 3 selected,
                // 2 succeeded, 1 failed.
                foreach (string id in idsArry)
                {
                    try
                    {
                        // Status "1" is the value ShowDisableActBtn treats as enabled.
                        if (!activity.UpdateStatus(id, "1"))
                        { failCount++; continue; }
                        successCount++;
                    }
                    catch (Exception)
                    {
                        failCount++;
                        continue;
                    }
                }
                #endregion
                result = "操作完毕！共选中 " + idsArry.Length.ToString() + " 条记录，更新成功 " + successCount.ToString() + " 条，失败 " + failCount.ToString() + " 条！";
            }
            #region 批量禁用
            else if (actName == "Disable")
            {
                int successCount = 0;
                int failCount = 0;

                String employeeID = EmployeeID;
                String employeeName = EmployeeName;
                DateTime currTime = DateTime.Now;

                foreach (string id in idsArry)
                {
                    try
                    {
                        // Status "0" is the value ShowEnableActBtn treats as disabled.
                        if (!activity.UpdateStatus(id, "0"))
                        { failCount++; continue; }
                        successCount++;
                    }
                    catch (Exception)
                    {
                        failCount++;
                        continue;
                    }
                }
                #endregion
                result = "操作完毕！共选中 " + idsArry.Length.ToString() + " 条记录，更新成功 " + successCount.ToString() + " 条，失败 " + failCount.ToString() + " 条！";
            }
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// 查询处理
        /// </summary>
        /// <param name="sender">事件主体</param>
        /// <param name="e">事件参数</param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string activityType = ddlActivityType.SelectedValue;
            string activityStatus = ddlStatus.SelectedValue;
            // When the box still shows the keywords_ToolTip hint text, it counts as no keyword.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();

            // The filters travel in the query string, and issearch=1 is appended to every search
            // URL.
            string searchArg = "activityType=" + activityType + "&status=" + activityStatus + "&keywords=" + Server.UrlEncode(keywords) + "&issearch=1";

            // A page size given in the current URL is carried over so the redirect keeps it.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                searchArg += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Redirecting makes the next request a fresh GET, so Page_Load rebuilds SqlCondition
            // and RdCnt from these values.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + searchArg, true);
        }

        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing either drop-down runs the same redirect as the search button.
            btnSearch_Click(sender, e);
        }

        protected void ddlActivityType_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        #endregion

        #region 页面事件
        /// <summary>
        /// 页面加载处理
        /// </summary>
        /// <param name="sender">事件主体</param>
        /// <param name="e">事件参数</param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                LoadActivityTypeItems();
                LoadStatusItems();

                // The current page index is saved only on the first, non-postback load.
                SaveCurrentPageIndex(hfCurrPage); ;//保存当前页面页码，介于性能考虑只在非回发第一次打开页面时更新一次
                IfSearch = false; //初始值为false

                //搜索参数处理
                SqlCondition = "1>0";

                //1.处理关键字
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    // Doubles single quotes so the value stays inside the quoted SQL literal; for
                    // example, O'Neil becomes O''Neil.
                    string keywordsLiteral = ToSqlStringLiteralContent(keywords);
                    SqlCondition += " AND (Product_Name LIKE '%" + keywordsLiteral + "%' OR Product_Code LIKE '%" + keywordsLiteral + "%')";

                    txtKeyWords.Text = keywords;
                    IfSearch = true;
                }

                //2.处理活动类型
                string activityType = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("activityType"));
                // Only values found in ActivityType.GetList() are used as filters; any other value
                // is ignored and adds no condition.
                if (!string.IsNullOrEmpty(activityType) && IsListedValue(ActivityType.GetList(), activityType))
                {
                    SqlCondition += " AND Activity_Type='" + ToSqlStringLiteralContent(activityType) + "'";
                    IfSearch = true;
                    try
                    {
                        // FindByValue returns null for a value missing from the list; the empty
                        // catch then leaves the drop-down with nothing selected.
                        ddlActivityType.ClearSelection(); ddlActivityType.Items.FindByValue(activityType).Selected = true;
                    }
                    catch { }
                }

                string activityStatus = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("status"));
                
                // Status filtering follows the same rule: only values in ActivityStatus.GetList()
                // are applied.
                if (!string.IsNullOrEmpty(activityStatus) && IsListedValue(ActivityStatus.GetList(), activityStatus))
                {
                    SqlCondition += " AND Activity_Status='" + ToSqlStringLiteralContent(activityStatus.ToString()) + "'";
                    IfSearch = true;
                    try
                    {
                        ddlStatus.ClearSelection(); ddlStatus.Items.FindByValue(activityStatus.ToString()).Selected = true;
                    }
                    catch { }
                }

                //总记录条数
                RdCnt = activity.GetDataListCnt(SqlCondition);
            }
        }
        #endregion

        #region 供页面调用并在页面绑定的方法

        private static bool IsListedValue(IEnumerable<string> list, string value)
        {
            // A null list returns false, so the caller skips that filter.
            return list != null && list.Contains(value);
        }

        private static string ToSqlStringLiteralContent(string value)
        {
            // A null value is returned as null.
            return value == null ? value : value.Replace("'", "''");
        }

        #region 高亮超出有效期的时间
        protected string ShowExpiredNote(DateTime activityEndDate)
        {
            // Compares with the server's current time; an activity whose end time has passed gets
            // a red "(过期)" note.
            if (DateTime.Now > activityEndDate)
                return "<span style='color:red;'>(过期)</span>";
            return "";
        }
        #endregion

        #region 启用
        protected string ShowEnableActBtn(string activityType, string activityID, string activityStatus)
        {
            // The enable link appears only for status "0", and the disable link only for status
            // "1", so any other status shows neither link.
            if (activityStatus == "0")
              return "<a href=\"javascript:enable('" + activityType + "','" + activityID + "');\"><img src=\"/admin/icons/enable.png\" alt=\"开启\"/></a>";
            return "";
        }
        #endregion

        #region 禁用
        protected string ShowDisableActBtn(string activityType, string activityID, string activityStatus)
        {
            if (activityStatus == "1")
              return "<a href=\"javascript:disable('" + activityType + "','" + activityID + "');\"><img src=\"/admin/icons/disable.png\" alt=\"关闭\"/></a>";
            return "";
        }
        #endregion

        #region 绑定活动类型下拉框
        public void LoadActivityTypeItems()
        {
            // The first item has an empty value, which Page_Load treats as no type filter.
            ddlActivityType.Items.Add(new ListItem("活动类型", ""));
            var list = ActivityType.GetList();
            foreach (string i in list)
            {
                ListItem item = new ListItem(PRINENOR.Modules.Shop.Core.Enums.Activity.Converter.ActivityTypeConverter.Convert_Value_ToText(i), i);
                ddlActivityType.Items.Add(item);
            }
        }
        #endregion

        #region 绑定活动状态下拉框
        public void LoadStatusItems()
        {
            // The empty-valued first item means no status filter, as with the type list.
            ddlStatus.Items.Add(new ListItem("活动状态", ""));
            var list = ActivityStatus.GetList();
            foreach (string i in list)
            {
                ListItem item = new ListItem(PRINENOR.Modules.Shop.Core.Enums.Activity.Converter.ActivityStatusConverter.Convert_Value_ToText(i, false), i);
                ddlStatus.Items.Add(item);
            }
        }
        #endregion

        #endregion

        #region 属性
        /// <summary>
        /// Exposes rpMain as the repeater that BindDataAndPager and the paging code work with.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }  
        #endregion
    }
}
