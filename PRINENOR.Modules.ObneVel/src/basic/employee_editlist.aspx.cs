/*
 * Lists employees page by page and changes their status in bulk. On first load Page_Load binds the
 * shop and status lists. It then builds SqlCondition from the query string and stores the row
 * count in RdCnt. By default it shows the current shop; with issearch it filters by keywords,
 * status and shop instead. The search controls do not filter in place: btnSearch_Click and the
 * dropdown handlers redirect to this page with the filters in the query string, so filtering
 * always happens in that first-load branch. The base page calls Act to render a page of rows into
 * result or to set a list of employees on the job or dimissed.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model.Basic;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.basic
{
    /// <summary>
    /// 员工资料管理
    /// </summary>
    public partial class employee_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// btnSearch_Click treats text equal to this hint as no keyword, so the hint in the box
        /// never becomes a filter.
        /// </summary>
        public string keywords_ToolTip = "在此输入姓名关键词";
        private Employee employee = new Employee();

        /// <summary>
        /// 页面载入初始化一些数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                this.LoadShops();//绑定门店下拉列表
                this.LoadEmployeeStatusItems();//绑定员工状态下拉列表
                this.SaveCurrentPageIndex(this.hfCurrPage);

                // IfSearch starts false and becomes true once any clause is added below.
                this.IfSearch = false;      //记下本次访问是否为搜索类型请求，否则便是列表浏览类请求，以免在页面数据绑定时误增加了搜索条件
                // The base filter hides rows whose Is_Show is not '1' and the code '0000'; every
                // later clause is appended with AND.
                this.SqlCondition = "Is_Show='1' AND Employee_Code<>'0000'";

                // Without issearch the list is limited to the shop the dropdown ends up selecting,
                // which is normally the current ShopCode.
                if (this.Request.QueryString["issearch"] == null)
                {
                    try
                    {
                        this.ddlShops.ClearSelection();
                        this.ddlShops.Items.FindByValue(ShopCode).Selected = true;
                    }
                    catch { }
                    this.SqlCondition += " AND Shop_Code='" + EscapeSqlLiteral(this.ddlShops.SelectedValue) + "'";
                    this.IfSearch = true;
                }
                else
                {
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["keywords"]);
                    if (!string.IsNullOrEmpty(keywords))
                    {
          
                        this.txtKeyWords.Text = keywords;
                        string keywordsLiteral = EscapeSqlLiteral(keywords);
                        // Keywords match anywhere in the name or the input code; for example "zh"
                        // gives LIKE '%zh%' on both columns.
                        this.SqlCondition += " AND (Employee_Name LIKE '%" + keywordsLiteral + "%' OR Input_Code LIKE '%" + keywordsLiteral + "%')";
                        this.IfSearch = true;
                    }


                    // A status of -1 adds no filter. Because the value is an int it is inserted
                    // without escaping.
                    int employeeStatus = context.GetIntFromQueryString("status");
                    if (employeeStatus != -1)
                    {
                        this.SqlCondition += " AND Status='" + employeeStatus + "'";
                        this.IfSearch = true;
                        try
                        {
                            this.ddlEmployeeStatus.ClearSelection();
                            this.ddlEmployeeStatus.Items.FindByValue(employeeStatus.ToString()).Selected = true;
                        }
                        catch { }
                    }
 
                    string shopCode = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["shopcode"]);
                    if (!string.IsNullOrEmpty(shopCode))
                    {
                        // An explicit shopcode filter also reselects that shop in the dropdown so
                        // the form matches the list.
                        this.SqlCondition += " AND Shop_Code='" + EscapeSqlLiteral(shopCode) + "'";
                        this.IfSearch = true;
                        try
                        {
                            this.ddlShops.ClearSelection();
                            this.ddlShops.Items.FindByValue(shopCode).Selected = true;
                        }
                        catch { }
                    }
                }

                // The count is taken once with the final condition; only CompletePageTo in Act
                // counts again.
                this.RdCnt = this.employee.GetDataListCnt(SqlCondition);
            }
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubling single quotes keeps the value inside the quoted literal, e.g. O'Neil
            // becomes O''Neil; null becomes an empty string.
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Loads one page of PageSize rows under SqlCondition, ordered by employee code, and binds
        /// the rows and pager. On an exception it puts the message in result and returns false.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderSql = "Employee_Code ASC";

                DataTable dataList = this.employee.GetDataList(currPage, this.PageSize, this.SqlCondition, orderSql);

                this.BindDataAndPager(currPage, dataList);
        
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// For actions other than paging, customArg has the form "ids$parameter", where ids is a
        /// comma-separated list of employee codes.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    this.RdCnt = this.employee.GetDataListCnt(SqlCondition);
                }
                // When loading fails, result already holds the error text, so nothing is rendered.
                if (!this.LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                
                // The rendered repeater HTML becomes the response text.
                this.result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }

            string parameter = customArg.Split(new char[]
			{
				'$'
			})[1];
            string ids = customArg.Split(new char[]
			{
				'$'
			})[0];
            // An empty id list such as "$x" ends the response with an ERROR message before any
            // update runs.
            if (ids.Length == 0)
            {
                this.Response.Write("ERROR|参数[ids]的长度为0!");
                this.Response.End();
            }
            string[] idarr = ids.Split(new char[]
			{
				','
			});

            if (actName == "SetOnTheJob")
            {
                int successCount = 0;
                int failCount = 0;
                // Each code is updated on its own, and exceptions count as failures, so success
                // plus failure always equals idarr.Length. For "A,B,C" with one failure the
                // message reports 3, 2 and 1.
                for (int i = 0; i < idarr.Length; i++)
                {
                    string employeeCode = idarr[i];
                    try
                    {
                        if (!this.employee.UpdateStatus(employeeCode, EmployeeStatus.OnTheJob.ToString("d")))
                        {
                            failCount++;
                        }
                        else
                        {
                            successCount++;
                        }
                    }
                    catch (Exception)
                    {
                        failCount++;
                    }
                }
                this.result = "操作完毕！共选中 " + idarr.Length.ToString() + " 条记录，更新成功 " + successCount.ToString() + " 条，失败 " + failCount.ToString() + " 条！";
                return;
            }
            else
            {
                // Action names other than these leave result untouched.
                if (actName == "SetDimission")
                {
                    int successCount = 0;
                    int failCount = 0;
                    for (int i = 0; i < idarr.Length; i++)
                    {
                        string employeeCode = idarr[i];
                        try
                        {
                            if (!this.employee.UpdateStatus(employeeCode, EmployeeStatus.Dimission.ToString("d")))
                            {
                                failCount++;
                            }
                            else
                            {
                                successCount++;
                            }
                        }
                        catch (Exception)
                        {
                            failCount++;
                        }
                    }
                    this.result = "操作完毕！共选中 " + idarr.Length.ToString() + " 条记录，更新成功 " + successCount.ToString() + " 条，失败 " + failCount.ToString() + " 条！";
                }
            }
        }
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to the hint is sent as an empty keyword.
            string keywords = this.txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string status = this.ddlEmployeeStatus.SelectedValue;
            string shopCode = this.ddlShops.SelectedValue;

            // Only the keywords are URL-encoded; the status and shop values come from the list
            // items. A pagesize value already in the query string is kept.
            string url = "keywords=" + Server.UrlEncode(keywords) + "&status=" + status + "&shopcode=" + shopCode + "&issearch=1";
            if (!string.IsNullOrEmpty(this.Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + this.Request.QueryString["pagesize"];
            }
            // Passing true ends the current response, so nothing after the redirect runs.
            this.Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + url, true);
        }

        protected void ddlEmployeeStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing either dropdown runs the same redirect as the search button.
            btnSearch_Click(sender, e);
        }

        protected void ddlShops_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 绑定员工状态下拉列表
        /// </summary>
        public void LoadEmployeeStatusItems()
        {
            // The first item has an empty value so it can act as a "no status" choice.
            this.ddlEmployeeStatus.Items.Add(new ListItem("员工状态", ""));
            Array values = Enum.GetValues(typeof(EmployeeStatus));

            // Each enum value is cast to its integer, which is used as the item value, and its
            // text comes from EmployeeStatusConverter.
            foreach (int i in values)
            {
                ListItem li = new ListItem(EmployeeStatusConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                this.ddlEmployeeStatus.Items.Add(li);
            }
        }

        /// <summary>
        /// 绑定门店下拉列表
        /// </summary>
        public void LoadShops()
        {
            ShopDict shopDict = new ShopDict();
            DataTable dataList = shopDict.GetDataList("", "Shop_Code ASC");
            this.ddlShops.DataSource = dataList;
            this.ddlShops.DataTextField = "Shop_Name";
            this.ddlShops.DataValueField = "Shop_Code";
            this.ddlShops.DataBind();
            // The placeholder is inserted after DataBind so the binding does not replace it.
            this.ddlShops.Items.Insert(0, new ListItem("所属门店", ""));
        }

        /// <summary>
        /// The base page reaches the list repeater through this property.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return this.myRepeater;
            }
        }
    }
}
