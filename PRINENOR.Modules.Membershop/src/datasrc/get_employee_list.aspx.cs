/*
 * Serves a paged, filterable list of one shop's employees and applies bulk status changes to
 * selected rows. On the first GET, Page_Load builds a SQL filter from the query string into
 * base.SqlCondition and stores the matching row count in RdCnt. Later paging actions in Act reuse
 * that filter to fetch one page and render the repeater. A search does not filter in place:
 * btnSearch_Click redirects back here with issearch=1, so the next load rebuilds the filter from
 * the URL.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.BizComponents.SystemBasic.Entities;

namespace PRINENOR.Modules.Membershop.datasrc
{
    /// <summary>
    /// 对于员工资料大量输入的输入改善措施，分页提高处理效率
    /// </summary>
    public class get_employee_list : BasePage_EditList_Pager_NoFresh
    {
        #region 控件声明
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlEmployeeStatus;
        protected TextBox txtKeyWords;
        protected Button btnSearch;
        protected Repeater rpMain;
        protected HiddenField hfCurrPage;
        protected HiddenField hfShopCode;
        #endregion

        #region 控件事件处理

        Employee employee = new Employee();

        /// <summary>
        /// Placeholder text for the keyword box. btnSearch_Click treats a box that still holds
        /// exactly this text as empty, so the hint itself is never searched for.
        /// </summary>
        public string keywords_ToolTip = "在此输入姓名关键词";

        #endregion

        #region Form_Load
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                LoadEmployeeStatusItems();

                SaveCurrentPageIndex(hfCurrPage);

                base.IfSearch = false;
                // Every view starts from this filter: shown rows of the current shop, excluding
                // code '0000'. Keyword and status clauses are appended to it with AND.
                base.SqlCondition = "Is_Show='1' AND Employee_Code<>'0000' AND Shop_Code='" + ShopCode + "'";

                // Without issearch the page is being opened fresh, so it defaults to on-the-job
                // employees and preselects that status. The search redirect always carries
                // issearch=1 and takes the else branch.
                if (Request.QueryString["issearch"] == null)
                {
                    string statusValue = PRINENOR.BizComponents.SystemBasic.Entities.Enums.EmployeeStatus.OnTheJob.ToString("d");
                    base.SqlCondition += " AND Status='" + statusValue + "'";
                    base.IfSearch = true;
                    try
                    {
                        ddlEmployeeStatus.ClearSelection();
                        // FindByValue returns null when no item has that value. The
                        // NullReferenceException is swallowed, which leaves nothing selected while
                        // the status filter still applies.
                        ddlEmployeeStatus.Items.FindByValue(statusValue).Selected = true;
                    }
                    catch { }
                }
                else
                {
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    if (!string.IsNullOrEmpty(keywords))
                    {
                        txtKeyWords.Text = keywords;
                        // Keywords match either the name or the input code as a substring; for
                        // example, 'li' adds (Employee_Name LIKE '%li%' OR Input_Code LIKE
                        // '%li%').
                        base.SqlCondition += " AND (Employee_Name LIKE '%" + keywords + "%' OR Input_Code LIKE '%" + keywords + "%')";
                        base.IfSearch = true;
                    }

                    // The code treats -1 as no status given, and in that case it changes neither
                    // the filter nor the drop-down selection.
                    int status = context.GetIntFromQueryString("status");
                    if (status != -1)
                    {
                        base.SqlCondition += " AND Status='" + status + "'";
                        base.IfSearch = true;
                        try
                        {
                            ddlEmployeeStatus.ClearSelection();
                            ddlEmployeeStatus.Items.FindByValue(status.ToString()).Selected = true;
                        }
                        catch { }
                    }
                }

                // Total rows for the final filter, computed once here. Only the CompletePageTo
                // action recomputes RdCnt later.
                base.RdCnt = employee.GetDataListCnt(base.SqlCondition);
            }
        }
        #endregion

        #region 加载数据
        /// <summary>
        /// Fetches one page of rows for the stored filter and binds it with the pager through the
        /// base page. Any exception puts a message in result and returns false, and Act then skips
        /// rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // Employee_Code is cast to int so codes sort by number: '9' comes before '10',
                // whereas a text sort would put '10' first.
                string orderBy = "cast(Employee_Code as int) ASC";

                DataTable tb = employee.GetDataList(currPage, this.PageSize, base.SqlCondition, orderBy);

                base.BindDataAndPager(currPage, tb);

                return true;
            }
            catch (Exception err)
            {
                result = "绑定数据时发生异常：" + err.Message;
                return false;
            }
        }
        #endregion

        #region 按钮操作
        /// <summary>
        /// Dispatches client actions by name. Paging actions render the repeater for the requested
        /// page into result. Other actions expect customArg as 'ids$page'; for example, '12,15$3'
        /// gives ids 12 and 15 and page '3'. An argument with no '$' makes the [1] index throw.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || (actName == "CompletePageTo"))
            {
                // CompletePageTo recounts first, so the total reflects rows added or removed since
                // the first load. PageTo keeps the stored count.
                if (actName == "CompletePageTo") {
                    base.RdCnt = employee.GetDataListCnt(base.SqlCondition);
                }

                // pageIndex must parse as an int. If loading fails, result already holds the error
                // message, so rendering is skipped.
                if (!LoadMainData(int.Parse(pageIndex))) return;

                result = new PRINENOR.Utils.Control().RenderControl(rpMain);

                return;
            }

            string selPageIndex = customArg.Split('$')[1];
            string strIDs = customArg.Split('$')[0];
            // An empty id list ends the request with an 'ERROR|' text before either status loop
            // runs.
            if (strIDs.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] arrId = strIDs.Split(',');


            if (actName == "SetOnTheJob")
            {
                int successCnt = 0;
                int failCnt = 0;
                // Each id is updated on its own. A false return or an exception counts as one
                // failure and the loop carries on, so successCnt plus failCnt equals the number of
                // ids; for example, 3 ids give 2 and 1.
                foreach (string id in arrId)
                {
                    try
                    {
                        string strStatus = PRINENOR.BizComponents.SystemBasic.Entities.Enums.EmployeeStatus.OnTheJob.ToString("d");
                        bool accept = employee.UpdateStatus(id, strStatus);
                        if (!accept)
                        {
                            failCnt++;
                        }
                        else
                        {
                            successCnt++;
                        }
                    }
                    catch (Exception)
                    {
                        failCnt++;
                    }
                }

                result = "操作完毕！共选中 " + arrId.Length.ToString() + " 条记录，更新成功 " + successCnt.ToString() + " 条，失败 " + failCnt.ToString() + " 条！";

                return;
            }

            // Uses the same per-id counting and summary as the branch above. Any other action name
            // falls through and leaves result unchanged.
            if (actName == "SetDimission")
            {
                int successCnt = 0;
                int failCnt = 0;
                foreach (string id in arrId)
                {
                    try
                    {
                        string strStatus = PRINENOR.BizComponents.SystemBasic.Entities.Enums.EmployeeStatus.OnTheJob.ToString("d");
                        bool accept = employee.UpdateStatus(id, strStatus);
                        if (!accept)
                        {
                            failCnt++;
                        }
                        else
                        {
                            successCnt++;
                        }
                    }
                    catch (Exception)
                    {
                        failCnt++;
                    }
                }

                result = "操作完毕！共选中 " + arrId.Length.ToString() + " 条记录，更新成功 " + successCnt.ToString() + " 条，失败 " + failCnt.ToString() + " 条！";

                return;
            }
        }
        #endregion

        #region 按钮点击事件处理
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            #region 准备查询
            string _shopCode = hfShopCode.Value;

            string keywords = (txtKeyWords.Text.Trim() == keywords_ToolTip) ? "" : txtKeyWords.Text.Trim();
            string _status = ddlEmployeeStatus.SelectedValue;
            
            #endregion



            // The callback and pagesize parameters are carried into the redirect so they survive
            // the search. With keywords 'li' and status '1', the query holds
            // &keywords=li&status=1&issearch=1&callback=...
            string call_back = Request.QueryString["callback"];
            string query = "shopcode=" + _shopCode+  "&keywords=" + Server.UrlEncode(keywords) + "&status=" + _status + "&issearch=1&callback=" + call_back;


            //同时更新每一页中的记录数
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                query += "&pagesize=" + Request.QueryString["pagesize"];
            }


            // Redirecting with endResponse true stops this request. The new GET runs Page_Load
            // again, which builds the filter from these parameters.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + query, true);
        }

        protected void ddlEmployeeStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
            
        }

        #endregion

        #region 公共方法
        public void LoadEmployeeStatusItems()
        {
            ddlEmployeeStatus.Items.Add(new ListItem("员工状态", ""));
            Array arr = Enum.GetValues(typeof(PRINENOR.BizComponents.SystemBasic.Entities.Enums.EmployeeStatus));
            // Each enum value is unboxed to int, so an item's value is the status number as text;
            // for example, a member equal to 1 gives '1'. This is the same form as the
            // ToString("d") values used in the filters.
            foreach (int i in arr)
            {
                ListItem item = new ListItem(PRINENOR.BizComponents.SystemBasic.Entities.Enums.EmployeeStatusConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                ddlEmployeeStatus.Items.Add(item);
            }
        }

        #endregion

        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
    }
}
