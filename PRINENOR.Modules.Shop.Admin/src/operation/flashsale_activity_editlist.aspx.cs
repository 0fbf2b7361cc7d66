/*
 * Serves a paged list of flash-sale activities with status and keyword filters and bulk actions.
 * The first GET builds SqlCondition from the status and keywords query values, selects the
 * matching dropdown item and stores the record count. Later page requests, deletes and status
 * changes arrive through the overridden Act, which reuses that condition. Searching never filters
 * in place: btnSearch_Click and the dropdown's change handler redirect to this page with the
 * filters in the query string, and Page_Load rebuilds the condition from scratch.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.Modules.Shop.Core.Models.Operation.Flashsale;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Business.Operation.Flashsale;
using PRINENOR.Modules.Shop.Core.Enums.Activity;
using PRINENOR.Modules.Shop.Core.Enums.Activity.Converter;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.Shop.Admin.operation
{
    public class flashsale_activity_editlist : WebBase.BasePage_EditList_Pager_NoFresh
    {
        Activity activity = new Activity();

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlStatus;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;

        /// <summary>
        /// Page_Load
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                //状态下拉列表
                LoadStatusItems();

                base.SaveCurrentPageIndex(this.hfCurrPage);
                this.IfSearch = false;
                // "1>0" is an always-true starting condition, so each filter can be appended as "
                // AND ...".
                this.SqlCondition = "1>0";

                //关键字处理
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    // After the platform filter, single quotes are doubled before the keyword goes
                    // into the LIKE literals. The match covers both product name and product code.
                    string keywordsLiteral = EscapeSqlLiteral(keywords);
                    this.SqlCondition += " AND (Product_Name LIKE '%" + keywordsLiteral + "%' OR Product_Code LIKE '%" + keywordsLiteral + "%')";
                    this.txtKeyWords.Text = keywords;
                    this.IfSearch = true;
                }
                //状态
                string status = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("status"));
                if (!string.IsNullOrEmpty(status))
                {
                    // An empty status adds no filter, which is what the first dropdown item posts.
                    this.SqlCondition += " AND Activity_Status='" + EscapeSqlLiteral(status.ToString()) + "'";
                    this.IfSearch = true;
                    try
                    {
                        // If the value is not in the list, FindByValue returns null and the access
                        // throws. The empty catch then leaves the dropdown with nothing selected
                        // while the filter still applies.
                        this.ddlStatus.ClearSelection();
                        this.ddlStatus.Items.FindByValue(status.ToString()).Selected = true;
                    }
                    catch
                    { }
                }

                // The total count is computed once here for the pager. CompletePageTo recomputes
                // it later.
                this.RdCnt = activity.GetDataListCnt(this.SqlCondition);
            }
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL2000 the ID is cast to int so the sort is numeric. The rows for currPage
                // are then fetched PageSize at a time under the saved condition.
                string order = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(Activity_ID as int) DESC" : "Activity_ID DESC";
                //获取活动列表
                DataTable dt = activity.GetDataList(currPage, PageSize, this.SqlCondition, order);
                
                //绑定并绘制分页代码
                base.BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                // The failure text goes into result, the same field Act fills with rendered HTML
                // or status messages.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// PageTo renders the repeater for pageIndex, and CompletePageTo refreshes the count first.
        /// Every other action expects customArg as "ids$rdCnt". For example, "12,15$40" gives ids
        /// "12,15" and idArr ["12","15"]. customArg must contain '$', or the [1] access throws.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    this.RdCnt = activity.GetDataListCnt(this.SqlCondition);
                }

                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                // The rendered repeater HTML becomes the reply for the page request.
                result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);

                return;
            }

            string rdCnt = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            // Response.End stops the request when no IDs were selected.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] idArr = ids.Split(',');

            string order = string.Empty;
            if (actName == "Del")
            {
                // Delete accepts one ID only, so "12,15" is refused with a message before anything
                // is deleted.
                if (idArr.Length > 1) //每次只能选中一项
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }
                try
                {
                    string errorMsg = null;
                    // A non-numeric ID throws in int.Parse and is reported through the catch as a
                    // failed delete.
                    bool blPass = activity.Delete(int.Parse(ids), ref errorMsg);
                    if (blPass == false)
                    {
                        result = "删除失败：" + errorMsg;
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
                    return;
                }
            }
            else if (actName == "Enable")
            {
                int successCnt = 0;//成功更新数
                int failCnt = 0;//更新失败数

                string optCode = this.EmployeeID;
                string optName = this.EmployeeName;
                DateTime now = DateTime.Now;

                // Each ID is updated on its own, so one failure does not stop the rest. A thrown
                // exception counts as a failure, just like a false return.
                foreach (string id in idArr)
                {
                    try
                    {
                        // Enable writes status "1", and the Disable branch below writes "0" the
                        // same way.
                        bool updated = activity.UpdateStatus(id, "1");
                        if (updated == false)
                        {
                            failCnt++;
                        }
                        else
                        {
                            successCnt++;
                        }
                    }
                    catch (Exception ex)
                    {
                        failCnt++;
                    }
                }
                // Example: for "3,7,9" where 7 fails, the message reports 3 selected, 2 updated
                // and 1 failed.
                this.result = "操作完毕！共选中 " + idArr.Length + " 条记录，更新成功 " + successCnt.ToString() + " 条，失败 " + failCnt.ToString() + " 条！";
                return;
            }
            else if (actName == "Disable")
            {
                int successCnt = 0;//成功更新数
                int failCnt = 0;//更新失败数

                string optCode = this.EmployeeID;
                string optName = this.EmployeeName;
                DateTime now = DateTime.Now;

                foreach (string id in idArr)
                {
                    try
                    {
                        bool updated = activity.UpdateStatus(id, "0");
                        if (updated == false)
                        {
                            failCnt++;
                        }
                        else
                        {
                            successCnt++;
                        }
                    }
                    catch (Exception ex)
                    {
                        failCnt++;
                    }
                }
                this.result = "操作完毕！共选中 " + idArr.Length + " 条记录，更新成功 " + successCnt.ToString() + " 条，失败 " + failCnt.ToString() + " 条！";
                return;
            }
        }

        /// <summary>
        /// 搜索事件
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            //状态
            string status = this.ddlStatus.SelectedValue;
            //关键字
            string keywords = this.txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            // Text equal to keywords_ToolTip was turned into an empty keyword just above. The
            // keyword is URL-encoded, and issearch=1 plus any existing pagesize are carried into
            // the reloaded page.
            string url = "status=" + status + "&keywords=" + Server.UrlEncode(keywords) + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Passing true ends the current request after the redirect, so the filters take effect
            // only through the new GET.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }
        
        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the status behaves exactly like clicking search.
            this.btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 加载状态下拉列表
        /// </summary>
        public void LoadStatusItems()
        {
            // The first item has an empty value, which Page_Load treats as no status filter.
            ddlStatus.Items.Add(new ListItem("活动状态", ""));
            List<string> listActivityStatus = ActivityStatus.GetList();
            foreach (string As in listActivityStatus)
            {
                // The item text comes from the converter. The value is the raw status code, which
                // Page_Load puts into the Activity_Status filter.
                ListItem li = new ListItem(ActivityStatusConverter.Convert_Value_ToText(As, false), As);
                ddlStatus.Items.Add(li);
            }
        }

        #region [Override]

        /// <summary>
        /// 页面主数据实体名称
        /// </summary>
        protected override Repeater RpMainData
        {
            // Hands rpMain to the base pager as the repeater it binds and renders.
            get { return rpMain; }
        }

        #endregion
    }
}
