/*
 * Lists employees page by page with shop, status and keyword filters, changes the status of
 * selected employees to on the job or dimission, and exports the filtered rows to Excel. On the
 * first GET, Page_Load fills both drop-down lists and composes SqlCondition, either from defaults
 * or from the query string, then counts the matching rows into RdCnt. Act serves async requests:
 * it pages through rpMain with that condition or updates the status of the selected ids. The
 * search button and both drop-downs do not filter in place; they redirect to this page with the
 * filters in the query string, so Page_Load rebuilds the condition from the URL.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Collections.Generic;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.basic
{
    public partial class employee_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Placeholder text for the keyword box; btnSearch_Click treats a box that still holds
        /// exactly this text as an empty search.
        /// </summary>
        public string keywords_ToolTip = "在此输入姓名关键词";

        /// <summary>
        /// Gives the base page rpMain as its repeater; Act also renders this same repeater into
        /// result after each page load.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
        /// <summary>
        /// One business object is used for the count, the page query, the export query and the
        /// status updates in this request.
        /// </summary>
        private Employee employee = new Employee();

        private void Page_Load(object sender, System.EventArgs e)
        {
            // The filter is composed only on the first GET; Act and the export read SqlCondition
            // without rebuilding it.
            if (!Page.IsPostBack)
            {
                // Both lists must be filled before the selection code below, because FindByValue
                // only finds items that have already been added.
                LoadShops();
                LoadEmployeeStatusItems();
                this.SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = false;

                // Base filter that every listing starts from: shown rows only, excluding the two
                // employee codes named here. Each later clause is appended with AND.
                this.SqlCondition = "Is_Show='1' AND Employee_Code<>'0000' AND Employee_Code<>'1001'";

                // A request without issearch is a plain visit, so the page defaults to the current
                // shop and on-the-job staff; the search redirect always adds issearch=1.
                if (Request.QueryString["issearch"] == null)
                {
                    try
                    {
                        ddlShops.ClearSelection();
                        // If ShopCode is not in the list, FindByValue returns null and the
                        // exception is swallowed. The list stays cleared, so SelectedValue falls
                        // back to the blank first item and the clause below becomes Shop_Code=''.
                        ddlShops.Items.FindByValue(this.ShopCode).Selected = true;
                    }
                    catch
                    {
                    }

                    string empStatus = ((int)EmployeeStatus.OnTheJob).ToString();
                    try
                    {
                        ddlEmployeeStatus.SelectedValue = empStatus;
                    }
                    catch
                    {
                    }

                    // With shop P and the on-the-job value S, this appends " AND Shop_Code='P' AND
                    // Status='S'" and marks the list as filtered.
                    this.SqlCondition += " AND Shop_Code='" + ddlShops.SelectedValue + "' AND Status='" + empStatus + "'";
                    this.IfSearch = true;
                }
                else
                {
                    // Search branch: each non-empty parameter adds one AND clause, and an empty
                    // parameter leaves that filter out.
                    string searchKeys = this.Request.QueryString["keywords"];

                    if (!string.IsNullOrEmpty(searchKeys))
                    {
                        txtKeyWords.Text = searchKeys;

                        // Quotes are doubled before embedding, so the keyword a'b becomes LIKE
                        // '%a''b%'. It is matched against both the name and the input code.
                        string keysLiteral = EscapeSqlLiteral(searchKeys);
                        this.SqlCondition += " AND (Employee_Name LIKE '%" + keysLiteral + "%' OR Input_Code LIKE '%" + keysLiteral + "%')";
                        this.IfSearch = true;
                    }

                    // A result of -1 is taken as no status filter; any other value adds a Status
                    // clause and preselects the list.
                    int empStatus = this.context.GetIntFromQueryString("status");
                    if (empStatus != -1)
                    {
                        this.SqlCondition += " AND Status='" + empStatus + "'";
                        this.IfSearch = true;

                        try
                        {
                            ddlEmployeeStatus.ClearSelection();
                            // A status value that is not in the list throws on the null item and
                            // is ignored, but the status filter above still applies.
                            ddlEmployeeStatus.Items.FindByValue(empStatus.ToString()).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                    string shop = this.Request.QueryString["shopcode"];
                    if (!string.IsNullOrEmpty(shop))
                    {
                        this.SqlCondition += " AND Shop_Code='" + EscapeSqlLiteral(shop) + "'";
                        this.IfSearch = true;

                        try
                        {
                            ddlShops.ClearSelection();
                            ddlShops.Items.FindByValue(shop).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                }

                // The count is taken after the full condition is built, so RdCnt counts the same
                // rows that LoadMainData pages through.
                this.RdCnt = employee.GetDataListCnt(this.SqlCondition);
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can be embedded in a quoted SQL literal; for
        /// example, x'y becomes x''y.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value.Replace("'", "''");
        }

        #region 数据绑定
        /// <summary>
        /// Fetches one page of rows matching SqlCondition, ordered by employee code, and binds it
        /// together with the pager. On error it stores the message in result and returns false, so
        /// Act skips rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string sortCondition = "Employee_Code ASC";

                DataTable dt = employee.GetDataList(currPage, this.PageSize, this.SqlCondition, sortCondition);

                this.BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 执行动作（ajax获取）
        /// <summary>
        /// actName selects paging or a status change, customArg carries the selected ids, and
        /// pageIndex is the page to load. The outcome text is left in result.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region 1.1执行翻页操作
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    // CompletePageTo recounts before loading, so rows added or removed since the
                    // first GET are reflected in RdCnt.
                    this.RdCnt = employee.GetDataListCnt(this.SqlCondition);

                }

                bool blnFlag = this.LoadMainData(int.Parse(pageIndex));
                if (!blnFlag)
                {
                    return;
                }

                // The rendered HTML of the repeater becomes the result text for both paging
                // actions.
                result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                return;
            }
            #endregion

            #region 1.2执行设置在职、离职操作
            // customArg is split on '$' into the ids and a second field; it must contain a '$', or
            // indexing [1] throws.
            string className = customArg.Split(new char[] { '$' })[1];

            string ids = customArg.Split(new char[] { '$' })[0];

            // An empty id part writes an ERROR line and ends the response, so no update runs.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            // Ids are separated by commas; for example, "12,15$x" gives the two ids 12 and 15.
            string[] idList = ids.Split(',');

            string errorString = string.Empty;

            /*--设置为在职--*/
            if (actName == "SetOnTheJob")
            {
                int succeedCount = 0;
                int errorCount = 0;

                // Each id is updated on its own, and a false return or an exception counts as a
                // failure without stopping the loop. With ids 12 and 15, where only 15 fails, the
                // message reports 2 selected, 1 succeeded and 1 failed.
                foreach (string id in idList)
                {
                    try
                    {
                        bool blnResult = employee.UpdateStatus(id, ((int)EmployeeStatus.OnTheJob).ToString());
                        if (!blnResult)
                        {
                            errorCount++;
                        }
                        else
                        {
                            succeedCount++;
                        }
                    }
                    catch (Exception)
                    {
                        errorCount++;
                    }
                }

                result = "操作完毕！共选中 " + idList.Length.ToString() + " 条记录，更新成功 " + succeedCount.ToString() + " 条，失败 " + errorCount.ToString() + " 条！";
                return;
            }

            /*--设置为离职--*/
            else if (actName == "SetDimission")
            {
                // Same per-id counting with the dimission status value. An actName other than the
                // four handled in Act falls through and leaves result unchanged.
                int succeedCount = 0;
                int errorCount = 0;

                foreach (string id in idList)
                {
                    try
                    {
                        bool blnResult = employee.UpdateStatus(id, ((int)EmployeeStatus.Dimission).ToString());
                        if (!blnResult)
                        {
                            errorCount++;
                        }
                        else
                        {
                            succeedCount++;
                        }
                    }
                    catch (Exception)
                    {
                        errorCount++;
                    }
                }

                result = "操作完毕！共选中 " + idList.Length.ToString() + " 条记录，更新成功 " + succeedCount.ToString() + " 条，失败 " + errorCount.ToString() + " 条！";
                return;
            }
            #endregion
        }
        #endregion

        #region 导出记录
        /// <summary>
        /// Exports every row matching SqlCondition, not just the current page, into a five-column
        /// table. Rows are copied by column name, so the query result must contain each of these
        /// columns.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string sortCondition = "Employee_Code ASC";
            DataTable dt = employee.GetDataList(this.SqlCondition, sortCondition);

            DataTable expotDT = new DataTable();
            expotDT.TableName = "员工字典";
            List<DataColumn> exportColumnList = new List<DataColumn>(){
                new DataColumn(){ColumnName="Employee_Code",Caption="员工编号"},
                new DataColumn(){ColumnName="Employee_Name",Caption="员工姓名"},
                new DataColumn(){ColumnName="MobileNo",Caption="手机号"},
                new DataColumn(){ColumnName="Duty_Name",Caption="职务"},
                new DataColumn(){ColumnName="Status",Caption="状态"}};
            foreach (DataColumn dcColumn in exportColumnList)
            {
                // New columns are built from the template list; the templates never set DataType,
                // so every column takes the default string type.
                DataColumn dc = new DataColumn();
                dc.ColumnName = dcColumn.ColumnName;
                dc.DataType = dcColumn.DataType;
                dc.Caption = dcColumn.Caption;
                expotDT.Columns.Add(dc);
            }
            foreach (DataRow dr in dt.Rows)
            {
                DataRow newDR = expotDT.NewRow();
                foreach (DataColumn dc in expotDT.Columns)
                {
                    newDR[dc.ColumnName] = dr[dc.ColumnName];
                    if (dc.ColumnName == "Status")
                    {
                        // The stored status code is replaced with its display text from
                        // EmployeeStatusConverter.
                        newDR[dc.ColumnName] = EmployeeStatusConverter.Convert_Value_ToText(dr[dc.ColumnName].ToString());
                    }
                }
                expotDT.Rows.Add(newDR);
            }

            List<DataTable> lstDataTable = new List<DataTable>();
            lstDataTable.Add(expotDT);
            ExcelHelper.ExportToExcel_AspNet(expotDT.TableName, lstDataTable, "");
        }
        #endregion

        #region 搜索按钮
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // If the box still holds the placeholder text, the search runs with no keyword.
            string keyWords = txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string empStatus = ddlEmployeeStatus.SelectedValue;
            string shop = ddlShops.SelectedValue;

            // The filters are carried in a GET query. For example, an empty keyword with status S
            // and shop P gives keywords=&status=S&shopcode=P&issearch=1.
            string redirectUrl = "keywords=" + Server.UrlEncode(keyWords) + "&status=" + empStatus + "&shopcode=" + shop + "&issearch=1";
            // A pagesize value from the current URL is carried over so the page size survives the
            // search.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                redirectUrl += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // The redirect ends this request; Page_Load then takes its search branch on the new
            // URL.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + redirectUrl, true);
        }
        #endregion

        #region 下拉框选中发生更改时触发的事件
        protected void ddlEmployeeStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing either list reruns the search with all the current filters through the same
            // redirect.
            btnSearch_Click(sender, e);
        }

        protected void ddlShops_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        #endregion

        #region 绑定员工状态数据项
        /// <summary>
        /// 绑定员工状态数据项
        /// </summary>
        public void LoadEmployeeStatusItems()
        {
            /*--添加“不限”选项--*/
            this.ddlEmployeeStatus.Items.Add(new ListItem("员工状态", ""));

            // After the blank status item, each value from Enum.GetValues is added with its
            // converter text as the label and its integer as the value. An empty value means no
            // status was chosen.
            Array arrStatus = Enum.GetValues(typeof(EmployeeStatus));
            ListItem item;
            foreach (int status in arrStatus)
            {
                item = new ListItem(EmployeeStatusConverter.Convert_Value_ToText(status.ToString()), status.ToString());
                this.ddlEmployeeStatus.Items.Add(item);
            }
        }
        #endregion

        #region 绑定所属门店数据项
        /// <summary>
        /// 绑定所属门店数据项
        /// </summary>
        public void LoadShops()
        {
            PRINENOR.Modules.Membershop.Core.Business.Basic.Shop shop = new PRINENOR.Modules.Membershop.Core.Business.Basic.Shop();
            // An empty condition loads all shops, sorted by shop code.
            DataTable dt = shop.GetDataList("", "Shop_Code ASC");

            this.ddlShops.DataSource = dt;
            this.ddlShops.DataTextField = "Shop_Name";
            this.ddlShops.DataValueField = "Shop_Code";
            this.ddlShops.DataBind();

            // The blank item is placed first; its empty value makes the search branch skip the
            // shop filter.
            this.ddlShops.Items.Insert(0, new ListItem("所属门店", ""));
        }
        #endregion
    }
}
