/*
 * Lists the current shop's employees for a paged repeater data source. On the first request,
 * Page_Load builds SqlCondition from the shop code, the query string and the status filter, and
 * stores the matching row count in RdCnt. Later paging calls go through Act, which fetches one
 * page with that condition and returns the repeater's rendered markup in result. Act also applies
 * bulk status changes to a '$'-separated argument holding comma-separated IDs. Searching does not
 * filter in place: the button and the dropdown redirect back here with issearch=1, so Page_Load
 * rebuilds the filter from the query string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.FX.Log;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Enums;
using static PRINENOR.FX.Core.SystemInfo;


namespace PRINENOR.Modules.ObneVel.datasrc
{
    /// <summary>
    /// 员工列表数据源。
    /// </summary>
    public partial class get_employee_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Shared by Page_Load and Act for counting, paging and status updates.
        /// </summary>
        Employee employee = new Employee();

        //占位提示符
        public string keywords_ToolTip = "在此输入姓名关键词";

        #region 加载数据
        private void Page_Load(object sender, EventArgs e)
        {
            // The filter and the count are built only on the first GET, and postbacks leave them
            // unchanged.
            if (!Page.IsPostBack)
            {
                //加载筛选项的下拉列表值
                LoadEmployeeStatusItems();

                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                // Base filter keeps shown employees of the current shop and excludes code '0000';
                // every other clause is appended with AND.
                SqlCondition = "Is_Show='1' AND Employee_Code<>'0000' AND Shop_Code='" + ShopCode + "'";

                // Without issearch (a plain visit rather than a search redirect), the list
                // defaults to on-the-job employees.
                if (Request.QueryString["issearch"] == null)
                {
                    // ToString("d") gives the enum's numeric value as text. This is the same form
                    // LoadEmployeeStatusItems uses for the dropdown values, so the lookup below
                    // can match.
                    string statusText = EmployeeStatus.OnTheJob.ToString("d");
                    SqlCondition += " AND Status='" + statusText + "'";
                    IfSearch = true;

                    //在下拉列表中将状态置为在职
                    try
                    {
                        // Needs LoadEmployeeStatusItems to have filled the list first. If no item
                        // has this value, FindByValue returns null and .Selected throws; the empty
                        // catch then leaves nothing selected.
                        ddlEmployeeStatus.ClearSelection();
                        ddlEmployeeStatus.Items.FindByValue(statusText).Selected = true;
                    }
                    catch { }
                }
                else
                {
                    //关键词
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    // Doubled quotes keep the keyword inside the SQL literal, e.g. O'Li becomes
                    // O''Li. The keyword matches either the name or the input code anywhere in the
                    // text.
                    if (!string.IsNullOrEmpty(keywords))
                    {
                        txtKeyWords.Text = keywords;
                        //以姓名、助记码为查询条件
                        string escapedKeywords = keywords.Replace("'", "''");
                        SqlCondition += " AND (Employee_Name LIKE '%" + escapedKeywords + "%' OR Input_Code LIKE '%" + escapedKeywords + "%')";
                        IfSearch = true;
                    }
                    //员工状态
                    int status = context.GetIntFromQueryString("status");
                    // A status of -1 adds no status clause.
                    if (status != -1)
                    {
                        SqlCondition += " AND Status='" + status.ToString() + "'";
                        IfSearch = true;

                        //在下拉列表中选中对应的选项
                        try
                        {
                            ddlEmployeeStatus.ClearSelection();
                            ddlEmployeeStatus.Items.FindByValue(status.ToString()).Selected = true;
                        }
                        catch { }
                    }
                }
                // The total feeds the pager. It is computed here once and is recomputed only by a
                // CompletePageTo action.
                RdCnt = employee.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// 加载员工明细条
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // The cast orders codes numerically, so '10' sorts after '9' rather than after
                // '1'.
                string orderBy = "cast(Employee_Code as int) ASC";
                DataTable dt = employee.GetDataList(currPage, PageSize, SqlCondition, orderBy);
                // If binding or fetching throws, result gets the message and the false return
                // stops Act before it renders anything.
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception err)
            {
                result = "绑定数据时发生异常：" + err.Message;
                return false;
            }
        }

        /// <summary>
        /// Paging actions return the markup for one page. For other actions, customArg must contain
        /// a '$', otherwise argArr[1] throws.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    // Recounting first lets the pager reflect rows whose status changed since the
                    // first load.
                    RdCnt = employee.GetDataListCnt(SqlCondition);
                }
                // pageIndex must be an integer string, because int.Parse throws otherwise.
                if (!(LoadMainData(int.Parse(pageIndex))))
                {
                    return;
                }
                PRINENOR.Utils.Control ctlHelper = new PRINENOR.Utils.Control();
                // The response payload is the rendered HTML of the repeater after binding.
                result = ctlHelper.RenderControl(myRepeater);
                return;
            }
            // Example: "12,15$Zhang" gives the IDs "12,15" and the text "Zhang".
            string[] argArr = customArg.Split('$');

            string idsOnly = argArr[0];//操作项ID，多个ID之间用逗号存储，一般只有一个项
            string textOnly = argArr[1];//操作项对应的文本

            // Response.End stops the request here, so an empty ID list never reaches the updates.
            if (idsOnly.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            // Each ID is updated on its own, so "12,15" means two separate UpdateStatus calls.
            string[] idsArr = idsOnly.Split(',');
            string statusText = string.Empty;
            if (actName == "SetOnTheJob")//设置在职
            {
                #region 设置在职

                // A false return and an exception both count as failures, so one bad ID does not
                // stop the rest. As a result, succeed plus error always equals idsArr.Length.
                int succeed = 0; int error = 0;
                foreach (string id in idsArr)
                {
                    try
                    {
                        if (!employee.UpdateStatus(id, EmployeeStatus.OnTheJob.ToString("d")))
                        {
                            error++;
                            continue;
                        }
                        else
                        {
                            succeed++;
                        }

                    }
                    catch (Exception)
                    {
                        error++;
                        continue;
                    }
                }

                this.result = "操作完毕！共选中 " + idsArr.Length.ToString() + " 条记录，更新成功 " + succeed + " 条，失败 " + error + " 条！";
                #endregion
            }
            else if (actName == "SetDimission")//设置离职
            {
                #region 设置离职

                // Same loop as SetOnTheJob, but with the Dimission status value.
                int succeed = 0; int error = 0;
                foreach (string id in idsArr)
                {
                    try
                    {
                        if (!employee.UpdateStatus(id, EmployeeStatus.Dimission.ToString("d")))
                        {
                            error++;
                            continue;
                        }
                        else
                        {
                            succeed++;
                        }

                    }
                    catch (Exception)
                    {
                        error++;
                        continue;
                    }
                }

                this.result = "操作完毕！共选中 " + idsArr.Length.ToString() + " 条记录，更新成功 " + succeed + " 条，失败 " + error + " 条！";
                #endregion
            }
        }
        #endregion


        #region 其它功能


        /// <summary>
        /// Posts the search as a redirect to this same page, carrying the shop code, keywords,
        /// status, the unchanged callback and any pagesize. Only the keywords are URL-encoded.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string shopCode = hfShopCode.Value;
            string decorateKeywords = (txtKeyWords.Text.Trim() == keywords_ToolTip) ? "" : txtKeyWords.Text.Trim();
            string keywords = decorateKeywords;
            string status = ddlEmployeeStatus.SelectedValue;
            string callback = Request.QueryString["callback"];//回调在搜索过程中传递保持不变
            string url = "shopcode=" + shopCode + "&keywords=" + Server.UrlEncode(keywords) + "&status=" + status + "&issearch=1&callback=" + callback;
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Passing true ends the current response, so nothing after this line runs.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }

        protected void ddlEmployeeStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A new status applies at once through the same redirect as the button.
            this.btnSearch_Click(sender, e);
        }


        public void LoadEmployeeStatusItems()
        {
            // The empty value acts as the "all statuses" prompt.
            ddlEmployeeStatus.Items.Add(new ListItem("员工状态", ""));
            Array values = Enum.GetValues(typeof(EmployeeStatus));
            ListItem item = null;
            // Each boxed enum value is unboxed as int, which requires the enum's underlying type
            // to be int.
            foreach (int value in values)
            {
                item = new ListItem(EmployeeStatusConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                ddlEmployeeStatus.Items.Add(item);
            }
        }

        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }
        #endregion

    }
}
